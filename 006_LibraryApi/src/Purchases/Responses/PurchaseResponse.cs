using System;

namespace Library.Api.Purchases.Responses
{
	public class PurchaseResponse
	{
		public string ItemId { get; set; }
		public DateTime CreatedAt { get; set; }
	}

	/// <summary>
	/// Paid is false when the user still has to pay at ReturnUrl.
	/// </summary>
	public class BuyResponse
	{
		public bool Paid { get; set; }
		public string ReturnUrl { get; set; }
	}
}
