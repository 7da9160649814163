namespace Library.Api.Purchases.Responses
{
	/// <summary>
	/// Paid is false when the user still has to pay at ReturnUrl.
	/// </summary>
	public class BuyResponse
	{
		public bool Paid { get; set; }
		public string ReturnUrl { get; set; }
	}
}
