/*
 * Picks a working base address by pinging every candidate, and caches the choice until
 * RefreshBaseUrl clears it. Both public getters go through InitializeAndGetValueAsync. On first
 * use it takes an async lock and runs the ping search once, and after that it answers from the
 * cached address. GetBaseUrlAsync throws when no address was found, while IsBaseUrlExistedAsync
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Ping;
using Library.Common;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Nito.AsyncEx;

namespace Library.Api.BaseUrl
{
	public abstract partial class BaseUrlProviderBase : IBaseUrlProviderBase
	{
		private readonly IPingApi _pingApi;
		private readonly string[] _addresses;
		private readonly bool _getPingResultInOrder;

		private string _availableAddress;
		private bool _isInitialized;

		private readonly AsyncLock _asyncLock = new AsyncLock();

		protected BaseUrlProviderBase(IPingApi pingApi, string[] addresses, bool getPingResultInOrder = false)
		{
			_pingApi = pingApi;
			_addresses = addresses;
			_getPingResultInOrder = getPingResultInOrder;
		}

		public Task<string> GetBaseUrlAsync()
		{
			return InitializeAndGetValueAsync(() => _availableAddress.NullIfEmpty() ?? throw new InvalidOperationException("Not found available address"));
		}

		/// <summary>
		/// Pings like GetBaseUrlAsync on first use, but answers false instead of throwing.
		/// </summary>
		public Task<bool> IsBaseUrlExistedAsync()
		{
			return InitializeAndGetValueAsync(() => !_availableAddress.IsNullOrEmpty());
		}

		public void RefreshBaseUrl()
		{
			// Only clears the flag: the old address stays until the next getter pings again, and
			// clients already built from it keep using it.
			_isInitialized = false;
		}

		private async Task<TResult> InitializeAndGetValueAsync<TResult>(Func<TResult> action)
		{
			if (_isInitialized)
			{
				return action.Invoke();
			}

			using (await _asyncLock.LockAsync().ConfigureAwait(false))
			{
				if (_isInitialized)
				{
					return action.Invoke();
				}

				await FindAvailableAddressAsync()
					.ConfigureAwait(false);

				return action.Invoke();
			}
		}

		private async Task FindAvailableAddressAsync()
		{
			var availableAddress = await GetFirstNotFaultedPingAsync().ConfigureAwait(false);
			_availableAddress = availableAddress;
			_isInitialized = true;
		}

		private async Task<string> GetFirstNotFaultedPingAsync()
		{
			var source = new CancellationTokenSource();
			var attempts = ConfigurationTokens.PingServerAttempts;
			var timeout = TimeSpan.FromSeconds(ConfigurationTokens.PingServerTimeoutInSeconds);

#pragma warning disable CC0048
			var pingTasks = _addresses
				.Select(address => _pingApi.PingAsync(address, timeout, attempts, source.Token))
				.ToList();

			while (pingTasks.Any())
			{
				// In order mode only the first remaining task is awaited, so with addresses A, B
				// and C, B is used only after A fails; otherwise the fastest healthy address wins.
				var task = await Task
					.WhenAny(_getPingResultInOrder ? pingTasks.Take(1) : pingTasks)
					.ConfigureAwait(false);

				if (task.IsFaulted || task.Result.IsFaulted)
				{
					pingTasks.Remove(task);
				}
				else
				{
					// Cancels the pings that are still running once one address has answered.
					source.Cancel();
					return task.Result.Value;
				}
			}

			// Reached when every ping failed or when no addresses were given.
			return null;
#pragma warning restore CC0048
		}
	}
}
