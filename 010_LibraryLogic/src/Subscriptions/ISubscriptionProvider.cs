/*
 * Subscription contract that groups change events, update calls, TryResult getters, renewal,
 * upgrade, subscribe and purchase calls, and drop and gen operations. Upgrade, subscribe and
 * purchase return UpgradeUrl, SubscribeUrl and PurchaseUrl. Drops and gens each pair a
 * TryResult<bool> check with an action, and the four drop variants all take a ModelItem and an
 * isImage flag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Api.Subscriptions.Responses;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Logic.Subscriptions.Events;

namespace Library.Logic.Subscriptions
{
    public interface ISubscriptionProvider
    {
        event EventHandler OnSubscriptionChanged;
        event EventHandler OnPurchasesChanged;
        event EventHandler<DropsChangedEvent> OnDropsChanged;
        event EventHandler<GensChangedEvent> OnGensChanged;

        /// <summary>
        /// BeginUpdateSubscriptionCache is the only synchronous method here and returns nothing to
        /// await.
        /// </summary>
        void BeginUpdateSubscriptionCache();

        Task UpdateUserInfoAsync();
        Task UpdateSubscriptionAsync();
        Task UpdatePurchasesAsync();
        Task UpdateTariffsAsync();

        Task<TryResult<Subscription>> GetActiveSubscriptionAsync();
        Task<TryResult<Purchase[]>> GetActivePurchasesAsync();

        Task<TryResult<int>> GetAvailableDropsAsync();
        Task<TryResult<CalculatedTariff[]>> GetTariffsAsync();
        Task<TryResult<TariffTermLength[]>> GetVisibleTariffTermLengthsAsync();
        /// <summary>
        /// Returns a tuple of nullable price, percent and discounted price, so each part can be
        /// absent on its own.
        /// </summary>
        Task<(decimal? Price, int? Percent, decimal? PriceDiscount)> GetItemPriceWithDiscountAsync(ModelItem item);

        Task<TryResult<Subscription>> EnableRenewalAsync();
        Task<TryResult<Subscription>> DisableRenewalAsync(bool removeSavedPayment);
        Task<TryResult<UpgradeUrl>> UpgradeAsync(int tariffTermId);
        Task<TryResult<SubscribeUrl>> SubscribeAsync(int tariffId, int tariffTermId);
        Task<TryResult<PurchaseUrl>> PurchaseAsync(IEnumerable<string> itemIds);

        Task<TryResult<bool>> CanDropAsync();
        Task DropItemAsync(ModelItem item, bool isImage);
        Task DropFreeItemAsync(ModelItem item, bool isImage);
        Task DropPaidItemAsync(ModelItem item, bool isImage);
        Task DropPersonalItemAsync(ModelItem item, bool isImage);

        Task<TryResult<bool>> CanGenAsync();
        Task GenAsync();
        /// <summary>
        /// GetDiscountAsync is the only method here that accepts a cancellation token, which
        /// defaults to none.
        /// </summary>
        Task<TryResult<SubscribeDiscountResponse>> GetDiscountAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
