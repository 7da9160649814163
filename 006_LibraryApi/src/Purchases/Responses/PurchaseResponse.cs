/*
 * One active purchase: the item's id and when it was created.
 */
using System;

namespace Library.Api.Purchases.Responses
{
	public class PurchaseResponse
	{
		public string ItemId { get; set; }
		public DateTime CreatedAt { get; set; }
	}
}
