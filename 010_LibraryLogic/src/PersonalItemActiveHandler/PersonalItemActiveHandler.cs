/*
 * Keeps the active status of the user's personal items in line with the current tariff. The status
 * is recomputed when provider loading ends or the subscription changes. HookEvents subscribes
 * once, each trigger cancels any earlier recompute and starts a new one in the background, and
 * Dispose unsubscribes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Data.Providers.Items;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;
using Library.Logic.Subscriptions;
using Library.Logic.UpdateProviders;

namespace Library.Logic.PersonalItemActiveHandler
{
	public class PersonalItemActiveHandler: IPersonalItemActiveHandler
	{
		private readonly IItemsProvider _itemsProvider;
		private readonly ISubscriptionProvider _subscriptionProvider;
		private readonly IUpdateProvidersService _updateProvidersService;
		private readonly object _isEventsHookedLock = new object();
		private readonly object _updateTokenSourceLock = new object();
		private bool _isEventsHooked;
		private CancellationTokenSource _updateTokenSource;

		public PersonalItemActiveHandler(
			IItemsProvider itemsProvider,
			ISubscriptionProvider subscriptionProvider,
			IUpdateProvidersService updateProvidersService
		)
		{
			_itemsProvider = itemsProvider;
			_subscriptionProvider = subscriptionProvider;
			_updateProvidersService = updateProvidersService;
		}

		public void HookEvents()
		{
			lock (_isEventsHookedLock)
			{
				// Repeated calls do nothing, so handlers are never attached twice.
				if (_isEventsHooked)
				{
					return;
				}

				_isEventsHooked = true;
				_updateProvidersService.IsLoadingChanged += OnIsLoadingChanged;
				_subscriptionProvider.OnSubscriptionChanged += OnSubscriptionChanged;
			}
		}

		private void OnIsLoadingChanged(object sender, IsLoadingEventArgs e)
		{
			// Only the end of a load triggers a recompute; the start of a load is ignored.
			if (e.IsLoading)
			{
				return;
			}

			UpdateItems();
		}

		private void OnSubscriptionChanged(object sender, EventArgs e)
		{
			UpdateItems();
		}

		private void UpdateItems()
		{
			CancellationTokenSource updateTokenSource;
			lock (_updateTokenSourceLock)
			{
				// Cancelling the previous run under the lock means only the newest recompute can
				// apply statuses.
				_updateTokenSource?.Cancel();
				_updateTokenSource = updateTokenSource = new CancellationTokenSource();
			}

			UpdateItemsAsync(updateTokenSource.Token).FireAndForgetSafeAsync();
		}

		private async Task UpdateItemsAsync(CancellationToken cancellationToken)
		{
			var items = await _itemsProvider.GetItemsAsync().ConfigureAwait(false);
			// A failed item or subscription lookup leaves every status as it was.
			if (items.IsFaulted)
			{
				return;
			}

			var activeSubscription = await _subscriptionProvider.GetActiveSubscriptionAsync().ConfigureAwait(false);
			if (activeSubscription.IsFaulted)
			{
				return;
			}

			// Cancellation is checked once, after both lookups and before any status changes, so a
			// superseded run writes either all of its statuses or none.
			cancellationToken.ThrowIfCancellationRequested();

			var personalItems = items.Value.Where(i => i.IsPersonal).ToArray();
			// Personal items are split in list order: the first AvailablePersonalItems get
			// CanDrop, all later ones Disable.
			personalItems.Take(activeSubscription.Value.Tariff.AvailablePersonalItems).ForEach(item => item.ActiveStatus = ItemActiveStatus.CanDrop);
			// With AvailablePersonalItems 2 and three personal items, only the third is set to
			// Disable.
			personalItems.Skip(activeSubscription.Value.Tariff.AvailablePersonalItems).ForEach(item => item.ActiveStatus = ItemActiveStatus.Disable);
		}

		public void Dispose()
		{
			// Removing handlers that were never attached has no effect, so Dispose works whether
			// or not HookEvents ran.
			_updateProvidersService.IsLoadingChanged -= OnIsLoadingChanged;
			_subscriptionProvider.OnSubscriptionChanged -= OnSubscriptionChanged;
		}
	}
}
