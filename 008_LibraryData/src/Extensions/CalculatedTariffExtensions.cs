/*
 * Converts a tariff response from the API into a CalculatedTariff model. Scalar fields are copied
 * one to one, and item discounts are converted through ItemDiscount's ToModel. The tariff's terms
 * are converted last and each term is linked back to the tariff.
 */
using Library.Api.Tariffs.Responses;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace Library.Data.Extensions
{
    public static class CalculatedTariffExtensions
    {
        public static CalculatedTariff ToModel(this CalculatedTariffResponse response)
        {
            CalculatedTariff tariff = new CalculatedTariff
            {
                Id = response.Id,
                Name = response.Name,
                EnglishName = response.EnglishName,
                Description = response.Description,
                EnglishDescription = response.EnglishDescription,
                CriterionName = response.CriterionName,
                Discount = response.Discount,
                DiscountUsingCount = response.DiscountUsingCount,
                DiscountDescription = response.DiscountDescription,
                DiscountDescriptionEn = response.DiscountDescriptionEn,
                IsHidden = response.IsHidden,
                IsInitial = response.IsInitial,
                IsExtendable = response.IsExtendable,
                IsShowExpiry = response.IsShowExpiry,
                IsProAvailable = response.IsProAvailable,
                IsDisabledCardSaving = response.IsDisabledCardSaving,
                AvailableUserSpace = response.AvailableUserSpace,
                AvailablePersonalItems = response.AvailablePersonalItems,
                AvailablePaidItemsInMonth = response.AvailablePaidItemsInMonth,
                IsAvailablePersonalItemsUnlimited = response.IsAvailablePersonalItemsUnlimited,
                MaxImageSize = response.MaxImageSize,
                MaxArchiveSize = response.MaxArchiveSize,
                Order = response.Order,
                ItemDiscounts = response.ItemDiscounts.EmptyIfNull().Select(t => t.ToModel()).ToArray(),
                IsExtendableNow = response.IsExtendableNow,
                IsShowInviteArrow = response.IsShowInviteArrow,
                IsUpgradeAvailable = response.IsUpgradeAvailable,
                IsSubscribeAvailable = response.IsSubscribeAvailable
            };

            // Terms are built after the object initializer because each term's ToModel needs the
            // finished tariff instance as its back-reference. Only terms whose Visibility lies
            // between 0 and 1 inclusive are kept. For example, Visibility 0 or 1 passes, while -1
            // or 2 is dropped and never reaches TariffTerms.
            tariff.TariffTerms = response.TariffTerms.EmptyIfNull()
                .Where(t => t.Visibility >= 0 && t.Visibility <= 1)
                .Select(t => t.ToModel(tariff))
                .ToArray();
            return tariff;
        }
    }
}
