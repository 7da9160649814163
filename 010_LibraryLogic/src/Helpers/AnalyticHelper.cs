/*
 * Turns domain models into short analytics labels: a collection key from name and id, an
 * access-status code, and a subscription plan class.
 */
using Library.Domain.Models;
using System;
using System.Linq;

namespace Library.Logic.Helpers
{
    public static class AnalyticHelper
    {
        public static string GetCollectionKey(CollectionItem collection)
        {
            // Example: name "Art" with id 5 gives "Art(5)".
            return $@"{collection.Name}({collection.Id})";
        }

        public static string GetAccessStatus(ModelItem item)
        {
            // Any AccessStatus outside the four listed values throws ArgumentOutOfRangeException.
            return item.AccessStatus switch
            {
                ItemAccessStatus.Free => "free",
                ItemAccessStatus.Standard => "stand",
                ItemAccessStatus.Pro => "pro",
                ItemAccessStatus.Paid => "paid",
                _ => throw new ArgumentOutOfRangeException(nameof(item.AccessStatus), item.AccessStatus, null),
            };
        }

        #region Subscription

        public static string GetSubscriptionPlan(Subscription subscription)
        {
            // An initial tariff is initPlan whatever its prices; otherwise any zero-priced term
            // makes it freePlan, and none, including an empty term list, makes it paidPlan.
            if (subscription.Tariff.IsInitial) return "initPlan";
            if (!subscription.Tariff.TariffTerms.Any(t => t.Price == decimal.Zero)) return "paidPlan";
            return "freePlan";
        }
        #endregion


    }

}
