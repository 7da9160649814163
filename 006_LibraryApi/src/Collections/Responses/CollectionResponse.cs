/*
 * Full collection record with lock and sharing flags, timestamps and owner name. It nests item
 * arrays, and each item can point back to a CollectionResponse, so the two types reference each
 * other.
 */
using System;

namespace Library.Api.Collections.Responses
{
	public class CollectionResponse
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public bool IsFixed { get; set; }
		public bool IsShareLocked { get; set; }
		public bool IsAddItemLocked { get; set; }
		public bool IsDeleteItemLocked { get; set; }
		public bool CanBeShared { get; set; }
		public DateTime CreatedAt { get; set; }
		public DateTime UpdatedAt { get; set; }
		public string OwnerName { get; set; }

		public CollectionItemResponse[] Items { get; set; }
		public CollectionItemResponse[] PersonalItems { get; set; }
	}
}
