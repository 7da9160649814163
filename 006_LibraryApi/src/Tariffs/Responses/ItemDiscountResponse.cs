/*
 * A discount for item prices from PriceBeginRange to PriceEndRange.
 */
namespace Library.Api.Tariffs.Responses
{
	public class ItemDiscountResponse
	{
		public decimal PriceBeginRange { get; set; }
		public decimal PriceEndRange { get; set; }
		public decimal Discount { get; set; }
	}
}
