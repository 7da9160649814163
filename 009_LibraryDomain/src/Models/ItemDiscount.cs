/*
 * Plain data: a discount value with the price range it belongs to.
 */
namespace Library.Domain.Models
{
    public class ItemDiscount
    {
        public decimal PriceBeginRange { get; set; }
        public decimal PriceEndRange { get; set; }
        public decimal Discount { get; set; }
    }
}
