/*
 * Turns a purchase response into a Purchase model that keeps only the purchased item's id and the
 * creation time.
 */
using Library.Api.Purchases.Responses;
using Library.Domain.Models;

// ReSharper disable once CheckNamespace
namespace Library.Data.Extensions
{
    public static class PurchaseExtensions
    {
        public static Purchase ToModel(this PurchaseResponse response)
        {
            return new Purchase
            {
                ItemId = response.ItemId,
                CreatedAt = response.CreatedAt
            };
        }
    }
}
