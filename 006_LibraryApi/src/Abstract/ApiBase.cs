/*
 * Sends REST calls to a base URL and turns failed responses into typed exceptions. Subclasses call
 * SendRequestAsync, which first gets a shared RestClient from GetRestClientAsync. That client is
 * built once per instance, under an async lock, from the URL the injected provider returns, and it
 * carries the API key header, the configured timeout and a Json.NET serializer. A successful
 * response yields its deserialized data; any other response is wrapped in SendRequestException,
 * passed to the error handler, then thrown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.BaseUrl;
using Library.Common;
using Library.Infrastructure.Extensions;
using Nito.AsyncEx;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers;

namespace Library.Api.Abstract
{
	public abstract class ApiBase
	{
		private static readonly string ApiKey = ConfigurationTokens.ApiKey;
		private static readonly TimeSpan ApiTimeout = TimeSpan.FromSeconds(ConfigurationTokens.ApiTimeoutInSeconds);

		private readonly IBaseUrlProviderBase _baseUrlProvider;
		private readonly IRequestErrorHandler _requestErrorHandler;

		private readonly AsyncLock _asyncLock;
		private RestClient _restClient;

		protected ApiBase(IBaseUrlProviderBase baseUrlProvider, IRequestErrorHandler requestErrorHandler)
		{
			_baseUrlProvider = baseUrlProvider;
			_requestErrorHandler = requestErrorHandler;
			_asyncLock = new AsyncLock();
		}

		protected Task<TResult> SendRequestAsync<TResult>(
			string resource,
			Method method,
			string token,
			CancellationToken cancellationToken)
		{
			return SendRequestAsync<TResult>(resource, method, token, null, cancellationToken);
		}

		protected async Task<TResult> SendRequestAsync<TResult>(
			string resource,
			Method method,
			string token,
			Action<RestRequest> setRequestParams,
			CancellationToken cancellationToken)
		{
			var restClient = await GetRestClientAsync().ConfigureAwait(false);
			var request = new RestRequest(resource, method);

			// A null or whitespace token sends the request without a bearer authenticator, so only
			// the API key header goes out.
			if (!token.IsNullOrWhiteSpace())
			{
				request.Authenticator = new JwtAuthenticator(token);
			}

			// Optional hook for adding parameters or a body; the four-argument overload passes
			// null and skips it.
			setRequestParams?.Invoke(request);

			var response = await restClient
				.ExecuteAsync<TResult>(request, cancellationToken)
				.ConfigureAwait(false);

			if (response.IsSuccessful)
			{
				return response.Data;
			}

			// Grouping by name keeps repeated headers, so two values sent under one header name
			// end up under one key.
			var headers = response.Headers
				.EmptyIfNull()
				.ToLookup(h => h.Name, h => h.Value);

			// A cancelled call gets a TaskCanceledException as its inner exception, so handlers
			// can tell it apart from a server failure.
			var canceled = cancellationToken.IsCancellationRequested
				? new TaskCanceledException()
				: null;

			var exception = new SendRequestException<TResult>(
				response.ResponseUri,
				response.Content,
				response.StatusCode,
				headers,
				response.Data,
				canceled);

			// The handler runs first, and the exception is still thrown after it returns.
			_requestErrorHandler.Handle(exception);

			throw exception;
		}

		protected async Task<RestClient> GetRestClientAsync()
		{
			// Fast path without locking; the second check inside the lock stops two concurrent
			// first calls from building two clients.
			if (_restClient != null)
			{
				return _restClient;
			}

			using (await _asyncLock.LockAsync().ConfigureAwait(false))
			{
				if (_restClient != null)
				{
					return _restClient;
				}

// ReSharper disable once PossibleNullReferenceException
				var baseUrl = await _baseUrlProvider.GetBaseUrlAsync().ConfigureAwait(false);

				// Once built, the client keeps this base URL for the life of the instance.
				_restClient = new RestClient(
					baseUrl,
					options =>
					{
						options.FailOnDeserializationError = true;
						options.Timeout = ApiTimeout;
					},
					headers => headers.Add("X-API-KEY", ApiKey),
					config => config.UseSerializer(() => new JsonNetSerializer()));

				return _restClient;
			}
		}
	}
}
