/*
 * Converts a plain tariff term response into its model, copying names, the price, the term, drop
 * and generation limits and the purchase flags.
 */
using Library.Api.Tariffs.Responses;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;

// ReSharper disable once CheckNamespace
namespace Library.Data.Extensions
{
    public static class TariffTermExtensions
    {
        public static TariffTerm ToModel(this TariffTermResponse response)
        {
            // This mapping keeps Visibility, converted by ToEnum with TariffTermVisibility.All as
            // its second argument. Unlike the calculated term mapping, it has no tariff
            // back-reference and no price fields beyond Price.
            return new TariffTerm
            {
                Id = response.Id,
                Name = response.Name,
                EnglishName = response.EnglishName,
                CustomAdvantage = response.CustomAdvantage,
                EnglishCustomAdvantage = response.EnglishCustomAdvantage,
                Price = response.Price,
                Term = response.Term,
                TotalDrops = response.TotalDrops,
                DailyDrops = response.DailyDrops,
                TotalGens = response.TotalGens,
                DailyGens = response.DailyGens,
                IsDiscountAvailable = response.IsDiscountAvailable,
                IsRecommended = response.IsRecommended,
                IsForFirstPurchase = response.IsForFirstPurchase,
                Visibility = response.Visibility.ToEnum(TariffTermVisibility.All)
            };
        }
    }
}
