/*
 * Minimal collection record holding its id and last update time.
 */
using System;

namespace Library.Api.Collections.Responses
{
	public class CollectionInfoResponse
	{
		public int Id { get; set; }
		public DateTime UpdatedAt { get; set; }
	}
}
