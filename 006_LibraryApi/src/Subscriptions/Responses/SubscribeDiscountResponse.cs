/*
 * Discount offered on subscribing, possibly null, with descriptions in two languages.
 */
namespace Library.Api.Subscriptions.Responses
{
	public class SubscribeDiscountResponse
	{
		public decimal? Discount { get; set; }
		public string DiscountDescription { get; set; }
		public string DiscountDescriptionEn { get; set; }
	}
}
