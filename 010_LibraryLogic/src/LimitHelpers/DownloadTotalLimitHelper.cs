/*
 * Enforces a daily download allowance for users whose subscription has a free tariff term. The
 * used count and the day it expires are packed into one integer registry setting. Each public
 * method takes the same async lock. The two methods that check state go through
 * IsLimitExpiredInternalAsync, which loads the stored value on first use, adopts a changed
 * allowance and resets the count once the expiry passes.
 */
using System;
using System.Threading.Tasks;
using Library.Logic.RegistrySettingsProvider;
using Library.Logic.Subscriptions;
using Library.Logic.Users;
using Nito.AsyncEx;
using Library.Common;
using System.Linq;
using Library.Infrastructure;

namespace Library.Logic.LimitHelpers
{
	public class DownloadTotalLimitHelper: IDownloadTotalLimitHelper
	{
		private readonly IUserProvider _userProvider;
		private readonly ISubscriptionProvider _subscriptionProvider;
		private readonly IRegistrySettingsProvider _registrySettingsProvider;
		/// <summary>
		/// Serializes every read and write of the count, expiry and allowance, because
		/// IsLimitExpiredInternalAsync awaits providers partway through updating them.
		/// </summary>
		private readonly AsyncLock _asyncLock = new AsyncLock();
		private DateTime? _limitTo;
		private int _currentCount;
		public int CountInLimit { get; private set; }

		public DownloadTotalLimitHelper(
			IUserProvider userProvider,
			ISubscriptionProvider subscriptionProvider,
			IRegistrySettingsProvider registrySettingsProvider
			)
		{
			_userProvider = userProvider;
			_subscriptionProvider = subscriptionProvider;
			_registrySettingsProvider = registrySettingsProvider;
		}

		public async Task<int> GetCurrentCountAsync()
		{
			using (await _asyncLock.LockAsync().ConfigureAwait(false))
			{
				return _currentCount;
			}
		}

		public async Task WriteOneUseAsync()
		{
			using (await _asyncLock.LockAsync().ConfigureAwait(false))
			{
				var isLimitExpiredInternal = await IsLimitExpiredInternalAsync().ConfigureAwait(false);
				switch (isLimitExpiredInternal)
				{
					// A failed subscription lookup counts nothing, so the stored count, not read
					// yet, is not overwritten.
					case LimitState.Error:
					case LimitState.NotLimited:
						return;
					case LimitState.LimitReached:
						// Reaching the allowance throws instead of counting, so this method never
						// pushes the count above CountInLimit.
						throw new InvalidOperationException("DownloadTotalLimitHelper is expired");
				}

				_currentCount++;
				StoreCurrentCount();
			}
		}

		public async Task RestoreOneUseAsync()
		{
			using (await _asyncLock.LockAsync().ConfigureAwait(false))
			{
				// The count never drops below zero, so restoring more uses than were written has
				// no effect.
				if (_currentCount > 0)
				{
					_currentCount--;
					StoreCurrentCount();
				}
			}
		}

		public async Task<LimitState> IsLimitExpiredAsync()
		{
			using (await _asyncLock.LockAsync().ConfigureAwait(false))
			{
				var limitState = await IsLimitExpiredInternalAsync().ConfigureAwait(false);
				if (limitState != LimitState.Available)
				{
					return limitState;
				}

				// Warns once half the limit is used; with CountInLimit 10, counts 5 to 9 give
				// HalfLimit.
				return _currentCount > 0 && _currentCount >= CountInLimit / 2 ? LimitState.HalfLimit : LimitState.Available;
			}
		}

		private async Task<LimitState> IsLimitExpiredInternalAsync()
		{
			var activeSubscription = await _subscriptionProvider.GetActiveSubscriptionAsync().ConfigureAwait(false);
			if (activeSubscription.IsFaulted)
			{
				return LimitState.Error;
			}

			// Only a tariff with a zero-price term is limited; a tariff with only paid terms is
			// unlimited.
			if (!activeSubscription.Value.Tariff.TariffTerms.Any(t => t.Price == decimal.Zero))
			{
				return LimitState.NotLimited;
			}

			var userInfo = await _userProvider.GetUserInfoAsync().ConfigureAwait(false);
			// A failed user lookup leaves the limit in force; only a confirmed marathon group
			// lifts it.
			if (!userInfo.IsFaulted && userInfo.Value.HasMarathonGroups == true)
			{
				return LimitState.NotLimited;
			}

			var newCountInLimit = GetCountInLimit(activeSubscription.Value);
			if (_limitTo == null)
			{
				// The low 9 bits hold the expiry's day offset from 1 January and the higher bits
				// hold the count; 1540 decodes to offset 4 (5 January) and count 3.
				var countWithDate = _registrySettingsProvider.CurrentDownloading;
				var todayDateTime = DateTime.Now.Date;
				var nextDateTime = todayDateTime.AddDays(1);
				var firstDateOfCurrentYear = new DateTime(DateTime.Now.Year, 1, 1);
				var eventualDate = firstDateOfCurrentYear.AddDays(countWithDate & 0b111111111);
				// A stored date later than tomorrow is replaced by today's midnight, which the
				// check below treats as passed, so the count resets.
				var limitTo = nextDateTime < eventualDate ? DateTime.Now.Date : eventualDate;
				RefreshLimit(limitTo, newCountInLimit, countWithDate >> 9);
			}
			else if (CountInLimit != newCountInLimit)
			{
				RefreshLimit(_limitTo.Value, newCountInLimit, _currentCount);
			}

			// After the expiry the count restarts at zero, tomorrow's midnight becomes the new
			// expiry, and the reset is written back at once.
			if (DateTime.Now > _limitTo)
			{
				var todayDateTime = DateTime.Now.Date;
				var nextDateTime = todayDateTime.AddDays(1);
				RefreshLimit(nextDateTime, newCountInLimit, 0);
				StoreCurrentCount();
			}

			return _currentCount >= CountInLimit ? LimitState.LimitReached : LimitState.Available;
		}

		private static int GetCountInLimit(Domain.Models.Subscription activeSubscription)
		{
			// For a non-initial tariff with DailyDrops null and TotalDrops 4 this gives 8, and the
			// result is never below MinDailyDownloadingLimit.
			var dailyLimit = activeSubscription.Tariff.IsInitial
				? ConfigurationTokens.DailyDownloadingLimitOnInitialSubscription
				: (activeSubscription.DailyDrops ?? activeSubscription.TotalDrops ?? 0) * 2;
			return Math.Max(dailyLimit, ConfigurationTokens.MinDailyDownloadingLimit);
		}

		private void StoreCurrentCount()
		{
			// Packs count 3 with expiry 5 January as 3*512+4 = 1540; with no expiry the day offset
			// is 0.
			_registrySettingsProvider.CurrentDownloading = (_currentCount << 9) + (_limitTo?.DayOfYear ?? 1) - 1;
		}

		private void RefreshLimit(DateTime limitTo, int countInLimit, int currentCount)
		{
			_limitTo = limitTo;
			CountInLimit = countInLimit;
			_currentCount = currentCount;
		}
	}
}
