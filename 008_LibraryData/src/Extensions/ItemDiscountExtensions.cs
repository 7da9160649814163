/*
 * Copies an item discount's price range bounds and discount value from the API response into the
 * model; the CalculatedTariff conversion uses this for each entry of ItemDiscounts.
 */
using Library.Api.Tariffs.Responses;
using Library.Domain.Models;

// ReSharper disable once CheckNamespace
namespace Library.Data.Extensions
{
    public static class ItemDiscountExtensions
    {
        public static ItemDiscount ToModel(this ItemDiscountResponse response)
        {
            return new ItemDiscount
            {
                PriceBeginRange = response.PriceBeginRange,
                PriceEndRange = response.PriceEndRange,
                Discount = response.Discount
            };
        }
    }
}
