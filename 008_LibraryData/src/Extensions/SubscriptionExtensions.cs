/*
 * Builds a domain Subscription from the server's subscription response, copying each field and
 * converting the nested tariff through the TariffResponse mapping.
 */
using Library.Api.Subscriptions.Responses;
using Library.Domain.Models;

namespace Library.Data.Extensions;

public static class SubscriptionExtensions
{
    /// <summary>
    /// HasMarathonGroups is true only when the argument is exactly true, so both false and null map
    /// to false. The tariff mapping reads fields of response.Tariff, so a response without a tariff
    /// throws there.
    /// </summary>
    public static Subscription ToModel(this SubscriptionResponse response, bool? hasMarathonGroups)
    {
        return new Subscription
        {
            TotalDrops = response.TotalDrops,
            DailyDrops = response.DailyDrops,
            TotalGens = response.TotalGens,
            DailyGens = response.DailyGens,
            UsedPaidItems = response.UsedPaidItems,
            MonthlyPaidItems = response.MonthlyPaidItems,
            UsedPaidItemsWillBeResetAt = response.UsedPaidItemsWillBeResetAt,
            StartedAt = response.StartedAt,
            ExpiresAt = response.ExpiresAt,
            Used = response.Used,
            UsedGens = response.UsedGens,
            Tariff = response.Tariff.ToModel(),
            TariffTermId = response.TariffTermId,
            IsRenewal = response.IsRenewal,
            IsRenewalAllowed = response.IsRenewalAllowed,
            RenewalCardLastFour = response.RenewalCardLastFour,
            RenewalStartDate = response.RenewalStartDate,
            RenewalSendMailDate = response.RenewalSendMailDate,
            HasMarathonGroups = hasMarathonGroups == true,
        };
    }
}
