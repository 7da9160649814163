/*
 * Maps a server tariff response to the domain Tariff model, copying scalar fields one to one and
 * converting the nested term and item-discount collections.
 */
using System.Linq;
using Library.Api.Tariffs.Responses;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;

namespace Library.Data.Extensions;

public static class TariffExtensions
{
    /// <summary>
    /// A null TariffTerms or ItemDiscounts passes through EmptyIfNull and becomes an empty array
    /// rather than null, so consumers can enumerate both without checks. Each element is converted
    /// by the ToModel overload for its own response type.
    /// </summary>
    public static Tariff ToModel(this TariffResponse response)
    {
        return new Tariff
        {
            Id = response.Id,
            Name = response.Name,
            EnglishName = response.EnglishName,
            Description = response.Description,
            EnglishDescription = response.EnglishDescription,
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
            MaxImageSize = response.MaxImageSize,
            MaxArchiveSize = response.MaxArchiveSize,
            Order = response.Order,
            TariffTerms = response.TariffTerms.EmptyIfNull().Select(t => t.ToModel()).ToArray(),
            ItemDiscounts = response.ItemDiscounts.EmptyIfNull().Select(t => t.ToModel()).ToArray(),
        };
    }
}
