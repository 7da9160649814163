/*
 * Converts a calculated tariff term response into its model. Prices, upgrade prices, limits, flags
 * and discount text are copied field by field, and the term is attached to the tariff it belongs
 * to.
 */
using Library.Api.Tariffs.Responses;
using Library.Domain.Models;

// ReSharper disable once CheckNamespace
namespace Library.Data.Extensions
{
    public static class CalculatedTariffTermExtensions
    {
        /// <summary>
        /// The tariff conversion calls this with the tariff already constructed, so Tariff points
        /// at the same instance whose TariffTerms will contain this term, a two-way reference. A
        /// null tariff is stored as is. Visibility is read only by the caller's filter and is not
        /// copied into the model.
        /// </summary>
        public static CalculatedTariffTerm ToModel(this CalculatedTariffTermResponse response, CalculatedTariff tariff)
        {
            return new CalculatedTariffTerm
            {
                Id = response.Id,
                Name = response.Name,
                EnglishName = response.EnglishName,
                CustomAdvantage = response.CustomAdvantage,
                EnglishCustomAdvantage = response.EnglishCustomAdvantage,
                Price = response.Price,
                PriceInMonth = response.PriceInMonth,
                PriceByCriterion = response.PriceByCriterion,
                PriceBenefit = response.PriceBenefit,
                PriceBenefitPercent = response.PriceBenefitPercent,
                PriceWithoutDiscount = response.PriceWithoutDiscount,
                UpgradePrice = response.UpgradePrice,
                UpgradePriceBenefit = response.UpgradePriceBenefit,
                UpgradePriceBenefitPercent = response.UpgradePriceBenefitPercent,
                Term = response.Term,
                Until = response.Until,
                IsUnLimit = response.IsUnLimit,
                TotalDrops = response.TotalDrops,
                DailyDrops = response.DailyDrops,
                TotalGens = response.TotalGens,
                DailyGens = response.DailyGens,
                IsDiscountAvailable = response.IsDiscountAvailable,
                IsRecommended = response.IsRecommended,
                IsForFirstPurchase = response.IsForFirstPurchase,
                IsUpgradeAvailable = response.IsUpgradeAvailable,
                IsSubscribeAvailable = response.IsSubscribeAvailable,
                Discount = response.Discount,
                DiscountDescription = response.DiscountDescription,
                DiscountDescriptionEn = response.DiscountDescriptionEn,
                Tariff = tariff
            };
        }
    }
}
