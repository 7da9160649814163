/*
 * Checks whether an address answers by sending a request with the API key header to its
 * api/v1/ping route, up to attempts times, each with a fresh client and the given timeout. The
 * first successful response returns the address; otherwise the last error becomes a failed result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Library.Common;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using RestSharp;

namespace Library.Api.Ping
{
	/// <summary>
	/// Pings an address at its ping route; any 2xx answer counts.
	/// </summary>
	public class PingApi : IPingApi
	{
		public async Task<TryResult<string>> PingAsync(string address, TimeSpan timeout, int attempts, CancellationToken cancellationToken)
		{
			// Returned as is when attempts is zero or negative, because the loop then never runs.
			Exception lastException = new InvalidOperationException($"Ping {address} failed");

			for (var attempt = 0; attempt < attempts; attempt++)
			{
				try
				{
					using var restClient = new RestClient(address, options => options.Timeout = timeout);
					var request = new RestRequest("api/v1/ping").AddHeader("X-API-KEY", ConfigurationTokens.ApiKey);
					var response = await restClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);

					if (response.IsSuccessful)
					{
						// The string converts implicitly to TryResult<string>.
						return address;
					}

					lastException = response.ErrorException ?? new InvalidOperationException($"Ping {address} failed: {response.StatusCode}");
				}
				catch (Exception exception)
				{
					lastException = exception;
				}

				// Cancellation exceptions are caught above, so this check is what stops the
				// retries once the token is cancelled.
				if (cancellationToken.IsCancellationRequested)
				{
					break;
				}
			}

			return lastException.ToFailedTryResult<string>();
		}
	}
}
