/*
 * Caches the signed-in user's subscription, purchases and tariffs and derives drops, generations,
 * visible term lengths and discounted prices from them. Getters go to the server only while a
 * cache is null. Calls that answer with a subscription, such as drops, generation and renewal
 * changes, overwrite the cached subscription. Before mapping a subscription, the code tries to
 * load the marathon-groups flag while that flag is still unknown. Failures come back as faulted
 * TryResults and leave the caches as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Items;
using Library.Api.Purchases;
using Library.Api.Subscriptions;
using Library.Api.Subscriptions.Responses;
using Library.Api.Tariffs;
using Library.Data.Extensions;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Logic.Helpers;
using Library.Logic.RegistrySettingsProvider;
using Library.Logic.Subscriptions.Events;
using Library.Logic.Users;

namespace Library.Logic.Subscriptions
{
    /// <summary>
    /// Keeps the signed-in user's subscription, purchases and tariffs as the server gives them. A
    /// read fetches what has not been fetched yet; the Update calls and every drop, generation or
    /// renewal change fetch again and raise the events.
    /// </summary>
    public class SubscriptionProvider : ISubscriptionProvider
    {
        private readonly IItemsApi _itemsApi;
        private readonly ITariffsApi _tariffsApi;
        private readonly IUserProvider _userProvider;
        private readonly IPurchasesApi _purchasesApi;
        private readonly ISubscriptionsApi _subscriptionsApi;
        private readonly IRegistrySettingsProvider _registrySettingsProvider;

        /// <summary>
        /// Null means unknown, because it was never loaded or the last user info read failed;
        /// FetchSubscriptionAsync retries the load while it stays null.
        /// </summary>
        private bool? _hasMarathonGroups;
        /// <summary>
        /// These stay null until the first successful fetch; getters treat null as the signal to
        /// fetch, so after a failure the next read retries.
        /// </summary>
        private Subscription _subscription;
        private Purchase[] _purchases;
        private CalculatedTariff[] _tariffs;

        public event EventHandler OnSubscriptionChanged;
        public event EventHandler OnPurchasesChanged;
        public event EventHandler<DropsChangedEvent> OnDropsChanged;
        public event EventHandler<GensChangedEvent> OnGensChanged;

        public SubscriptionProvider(
            IItemsApi itemsApi,
            ITariffsApi tariffsApi,
            IUserProvider userProvider,
            IPurchasesApi purchasesApi,
            ISubscriptionsApi subscriptionsApi,
            IRegistrySettingsProvider registrySettingsProvider)
        {
            _itemsApi = itemsApi;
            _tariffsApi = tariffsApi;
            _userProvider = userProvider;
            _purchasesApi = purchasesApi;
            _subscriptionsApi = subscriptionsApi;
            _registrySettingsProvider = registrySettingsProvider;
        }

        /// <summary>
        /// Read from settings on each request, so a token changed at sign-in is used by the next
        /// call.
        /// </summary>
        private string Token => _registrySettingsProvider.Token;

        public void BeginUpdateSubscriptionCache()
        {
            // The refresh is started and not awaited, so this returns before any cache is filled.
            UpdateAllAsync().FireAndForgetSafeAsync();

            async Task UpdateAllAsync()
            {
                // User info goes first so the marathon flag is known when the subscription is
                // mapped; the three fetches then run in parallel.
                await UpdateUserInfoAsync().ConfigureAwait(false);
                await Task.WhenAll(UpdateSubscriptionAsync(), UpdatePurchasesAsync(), UpdateTariffsAsync()).ConfigureAwait(false);
            }
        }

        public async Task UpdateUserInfoAsync()
        {
            var userInfo = await _userProvider.GetUserInfoAsync().ConfigureAwait(false);
            // A failed read resets the flag to null rather than keeping an older value.
            _hasMarathonGroups = userInfo.IsFaulted ? null : userInfo.Value.HasMarathonGroups;
        }

        /// <summary>
        /// Always goes to the server, even when a subscription is cached.
        /// </summary>
        public Task UpdateSubscriptionAsync() => FetchSubscriptionAsync(token => _subscriptionsApi.GetSubscriptionAsync(token));

        public Task UpdatePurchasesAsync() => FetchPurchasesAsync();

        public Task UpdateTariffsAsync() => FetchTariffsAsync();

        public async Task<TryResult<Subscription>> GetActiveSubscriptionAsync()
        {
            // A cached subscription is returned even if it is stale; only a refetch replaces it.
            if (_subscription != null)
            {
                return _subscription;
            }

            return await FetchSubscriptionAsync(token => _subscriptionsApi.GetSubscriptionAsync(token)).ConfigureAwait(false);
        }

        public async Task<TryResult<Purchase[]>> GetActivePurchasesAsync()
        {
            // On a cache hit TryResult.Success stands in, so a single IsFaulted check covers both
            // paths.
            var result = _purchases == null ? await FetchPurchasesAsync().ConfigureAwait(false) : TryResult.Success;
            if (result.IsFaulted)
            {
                return result;
            }

            return _purchases;
        }

        public async Task<TryResult<int>> GetAvailableDropsAsync()
        {
            var subscription = await GetActiveSubscriptionAsync().ConfigureAwait(false);
            return subscription.ChangePayload(GetAvailableDrops);
        }

        public async Task<TryResult<CalculatedTariff[]>> GetTariffsAsync()
        {
            var result = _tariffs == null ? await FetchTariffsAsync().ConfigureAwait(false) : TryResult.Success;
            if (result.IsFaulted)
            {
                return result;
            }

            return _tariffs;
        }

        /// <summary>
        /// The term lengths of every tariff term shown in the client, shortest first.
        /// </summary>
        public async Task<TryResult<TariffTermLength[]>> GetVisibleTariffTermLengthsAsync()
        {
            var tariffs = await GetTariffsAsync().ConfigureAwait(false);
            // Duplicates across tariffs collapse to one, a term number with no TariffTermLength
            // member is dropped instead of staying as an unnamed value, and tariffs with null
            // terms add nothing.
            return tariffs.ChangePayload(values => values
                .SelectMany(tariff => tariff.TariffTerms.EmptyIfNull())
                .Where(term => term.Visibility is TariffTermVisibility.All or TariffTermVisibility.Client)
                .Select(term => (TariffTermLength)term.Term)
                .Where(length => Enum.IsDefined(typeof(TariffTermLength), length))
                .Distinct()
                .OrderBy(length => length)
                .ToArray());
        }

        /// <summary>
        /// Only an item for sale has a price; the discount is the active tariff's one for the
        /// price range the item falls in, in percent.
        /// </summary>
        public async Task<(decimal? Price, int? Percent, decimal? PriceDiscount)> GetItemPriceWithDiscountAsync(ModelItem item)
        {
            // Any status but Paid gives three nulls, so there is no price at all rather than a
            // price of zero.
            if (item.AccessStatus != ItemAccessStatus.Paid)
            {
                return (null, null, null);
            }

            var subscription = await GetActiveSubscriptionAsync().ConfigureAwait(false);
            // Both range ends are inclusive and the first matching range wins; a failed
            // subscription read, a missing tariff or a missing discount list leaves the full price
            // without a discount.
            var discount = subscription.IsFaulted
                ? null
                : subscription.Value.Tariff?.ItemDiscounts?.FirstOrDefault(range => item.Price >= range.PriceBeginRange && item.Price <= range.PriceEndRange);
            if (discount == null)
            {
                return (item.Price, null, null);
            }

            // Example: price 40 with a discount of 25 gives (40, 25, 30); the percent is cast to
            // int, while the discounted price uses the uncast value.
            return (item.Price, (int)discount.Discount, item.Price * (100 - discount.Discount) / 100);
        }

        public Task<TryResult<Subscription>> EnableRenewalAsync() =>
            FetchSubscriptionAsync(token => _subscriptionsApi.EnableRenewalAsync(token));

        public Task<TryResult<Subscription>> DisableRenewalAsync(bool removeSavedPayment) =>
            FetchSubscriptionAsync(token => _subscriptionsApi.DisableRenewalAsync(token, removeSavedPayment));

        public async Task<TryResult<UpgradeUrl>> UpgradeAsync(int tariffTermId)
        {
            // The subscription cache is not refreshed here, so it keeps the old subscription until
            // a later fetch.
            var result = await ApiCallHelper.TryCallAsync(() => _subscriptionsApi.UpgradeAsync(Token, tariffTermId)).ConfigureAwait(false);
            return result.ChangePayload(response => new UpgradeUrl { ReturnUrl = response.ReturnUrl });
        }

        public async Task<TryResult<SubscribeUrl>> SubscribeAsync(int tariffId, int tariffTermId)
        {
            var result = await ApiCallHelper.TryCallAsync(() => _subscriptionsApi.SubscribeAsync(Token, tariffId, tariffTermId)).ConfigureAwait(false);
            return result.ChangePayload(response => new SubscribeUrl { Paid = response.Paid, IsFirst = response.IsFirst, ReturnUrl = response.ReturnUrl });
        }

        public async Task<TryResult<PurchaseUrl>> PurchaseAsync(IEnumerable<string> itemIds)
        {
            // Purchases are not refetched here, so the cached purchases stay as they were until
            // UpdatePurchasesAsync runs.
            var result = await ApiCallHelper.TryCallAsync(() => _purchasesApi.PurchaseAsync(Token, itemIds)).ConfigureAwait(false);
            return result.ChangePayload(response => new PurchaseUrl { Paid = response.Paid, ReturnUrl = response.ReturnUrl });
        }

        public async Task<TryResult<bool>> CanDropAsync()
        {
            var availableDrops = await GetAvailableDropsAsync().ConfigureAwait(false);
            // Zero drops left gives false; Math.Max in GetAvailableDrops keeps overuse from going
            // negative.
            return availableDrops.ChangePayload(drops => drops > 0);
        }

        /// <summary>
        /// The drop call answers with the subscription, which replaces the cache and raises the
        /// drops event with the new count.
        /// </summary>
        public Task DropItemAsync(ModelItem item, bool isImage) =>
            FetchSubscriptionAsync(token => _itemsApi.PostDropItemAsync(item.Id, token));

        public Task DropFreeItemAsync(ModelItem item, bool isImage) =>
            FetchSubscriptionAsync(token => _itemsApi.PostDropFreeItemAsync(item.Id, token));

        public Task DropPaidItemAsync(ModelItem item, bool isImage) =>
            FetchSubscriptionAsync(token => _itemsApi.PostDropPaidItemAsync(item.Id, token));

        public Task DropPersonalItemAsync(ModelItem item, bool isImage) =>
            FetchSubscriptionAsync(token => _itemsApi.PostDropPersonalItemAsync(item.Id, token));

        public async Task<TryResult<bool>> CanGenAsync()
        {
            var subscription = await GetActiveSubscriptionAsync().ConfigureAwait(false);
            return subscription.ChangePayload(value => GetAvailableGens(value) > 0);
        }

        public Task GenAsync() => FetchSubscriptionAsync(token => _itemsApi.PostGenAsync(token));

        /// <summary>
        /// The discount is requested on every call and is not cached.
        /// </summary>
        public Task<TryResult<SubscribeDiscountResponse>> GetDiscountAsync(CancellationToken cancellationToken = default) =>
            ApiCallHelper.TryCallAsync(() => _subscriptionsApi.GetDiscountAsync(Token, cancellationToken));

        /// <summary>
        /// Every call that answers with the subscription replaces the kept one and raises the
        /// subscription, drops and generations events.
        /// </summary>
        private async Task<TryResult<Subscription>> FetchSubscriptionAsync(Func<string, Task<Response<SubscriptionResponse>>> request)
        {
            // If loading the flag fails again here, the subscription is still mapped, with a null
            // flag.
            if (_hasMarathonGroups == null)
            {
                await UpdateUserInfoAsync().ConfigureAwait(false);
            }

            var result = await ApiCallHelper.TryCallAsync(() => request(Token)).ConfigureAwait(false);
            if (result.IsFaulted)
            {
                // On failure the cached subscription is kept and no event is raised.
                return result.ChangePayload();
            }

            _subscription = result.Value.ToModel(_hasMarathonGroups);
            OnSubscriptionChanged?.Invoke(this, EventArgs.Empty);
            // The counts are computed from the subscription just stored, so listeners get values
            // that match it.
            OnDropsChanged?.Invoke(this, new DropsChangedEvent(GetAvailableDrops(_subscription)));
            OnGensChanged?.Invoke(this, new GensChangedEvent(GetAvailableGens(_subscription)));
            return _subscription;
        }

        private async Task<TryResult> FetchPurchasesAsync()
        {
            var result = await ApiCallHelper.TryCallAsync(() => _purchasesApi.GetActivePurchasesAsync(Token)).ConfigureAwait(false);
            if (result.IsFaulted)
            {
                return result.ChangePayload();
            }

            // A null list from the server becomes an empty cache, which counts as fetched and
            // stops further fetches on read.
            _purchases = result.Value.EmptyIfNull().Select(purchase => purchase.ToModel()).ToArray();
            OnPurchasesChanged?.Invoke(this, EventArgs.Empty);
            return TryResult.Success;
        }

        private async Task<TryResult> FetchTariffsAsync()
        {
            var result = await ApiCallHelper.TryCallAsync(() => _tariffsApi.GetTariffsAsync(Token)).ConfigureAwait(false);
            if (result.IsFaulted)
            {
                return result.ChangePayload();
            }

            // Unlike purchases, tariffs raise no event when they change.
            _tariffs = result.Value.Tariffs.EmptyIfNull().Select(tariff => tariff.ToModel()).ToArray();
            return TryResult.Success;
        }

        /// <summary>
        /// The daily limit wins over the total, and with neither the base is 0; for example,
        /// DailyDrops null, TotalDrops 20 and Used 25 give max(0, -5) = 0.
        /// </summary>
        private static int GetAvailableDrops(Subscription subscription) =>
            Math.Max(0, (subscription.DailyDrops ?? subscription.TotalDrops ?? 0) - subscription.Used);

        /// <summary>
        /// Generations follow the same rule: for example, DailyGens 5 with UsedGens 2 leaves 3.
        /// </summary>
        private static int GetAvailableGens(Subscription subscription) =>
            Math.Max(0, (subscription.DailyGens ?? subscription.TotalGens ?? 0) - subscription.UsedGens);
    }
}
