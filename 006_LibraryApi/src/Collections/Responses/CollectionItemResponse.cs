/*
 * Item entry with an id, a creation time and a reference to its collection.
 */
using System;

namespace Library.Api.Collections.Responses
{
	public class CollectionItemResponse
	{
		public string Id { get; set; }
		public DateTime CreatedAt { get; set; }

		public CollectionResponse Collection { get; set; }
	}
}
