/*
 * Downloads images from the catalogue API into files. The five public methods only pick a route
 * under api/v1/images and, except for categories, a size. TryDownloadAsync then builds the
 * request, adds a JWT authenticator when a token is given, runs it, merges the headers, reports a
 * failed response through the error handler and writes the body to disk. Exceptions never escape,
 * because each one becomes a failed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.BaseUrl;
using Library.Api.Extensions;
using Library.Domain.Enums;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using RestSharp;
using RestSharp.Authenticators;

namespace Library.Api.Images
{
	/// <summary>
	/// Writes an image into fileName and returns the response headers; the caller takes the file
	/// extension from Content-Type.
	/// </summary>
	public class ImageApi : ApiBase, IImageApi
	{
		/// <summary>
		/// Kept for TryDownloadAsync, which builds and runs its own request and so reports failed
		/// responses itself.
		/// </summary>
		private readonly IRequestErrorHandler _requestErrorHandler;

		public ImageApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
			: base(baseUrlProvider, requestErrorHandler)
		{
			_requestErrorHandler = requestErrorHandler;
		}

		public Task<TryResult<IDictionary<string, string>>> TryDownloadItemImageAsync(string itemId, string fileName, ImageSize size, string token = null, CancellationToken cancellationToken = default)
			=> TryDownloadAsync($"api/v1/images/item/{itemId}", size, fileName, token, cancellationToken);

		public Task<TryResult<IDictionary<string, string>>> TryDownloadItemImageByIdAsync(int imageId, string fileName, ImageSize size, string token = null, CancellationToken cancellationToken = default)
			=> TryDownloadAsync($"api/v1/images/itemImage/{imageId}", size, fileName, token, cancellationToken);

		public Task<TryResult<IDictionary<string, string>>> TryDownloadPersonalItemImageAsync(string itemId, string fileName, ImageSize size, string token = null, CancellationToken cancellationToken = default)
			=> TryDownloadAsync($"api/v1/images/personalItem/{itemId}", size, fileName, token, cancellationToken);

		public Task<TryResult<IDictionary<string, string>>> TryDownloadPersonalItemImageByIdAsync(int imageId, string fileName, ImageSize size, string token = null, CancellationToken cancellationToken = default)
			=> TryDownloadAsync($"api/v1/images/personalItemImage/{imageId}", size, fileName, token, cancellationToken);

		public Task<TryResult<IDictionary<string, string>>> TryDownloadCategoryImageAsync(int categoryId, string fileName, string token = null, CancellationToken cancellationToken = default)
			=> TryDownloadAsync($"api/v1/images/category/{categoryId}", null, fileName, token, cancellationToken);

		private async Task<TryResult<IDictionary<string, string>>> TryDownloadAsync(string resource, ImageSize? size, string fileName, string token, CancellationToken cancellationToken)
		{
			try
			{
				var restClient = await GetRestClientAsync().ConfigureAwait(false);
				// size goes in as its enum number through ToText, so a member with value 2 becomes
				// size=2. A null size, as for categories, adds nothing.
				var request = new RestRequest(resource).AddQueryParameterIfNotNull("size", size);

				// Without a token, the request goes out with no authenticator.
				if (!token.IsNullOrWhiteSpace())
				{
					request.Authenticator = new JwtAuthenticator(token);
				}

				var response = await restClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
				// Response headers and content headers are merged into one case-insensitive map.
				// When a name repeats, the first value wins, and response headers come before
				// content headers, so Content-Type keeps a single value.
				var headers = response.Headers.EmptyIfNull()
					.Concat(response.ContentHeaders.EmptyIfNull())
					.GroupBy(h => h.Name, StringComparer.OrdinalIgnoreCase)
					.ToDictionary(g => g.Key, g => g.First().Value?.ToString(), StringComparer.OrdinalIgnoreCase);

				// A failed response goes to the error handler and comes back as a failed result.
				// No file is written in that case.
				if (!response.IsSuccessful)
				{
					var exception = new SendRequestException(response.ResponseUri, response.Content, response.StatusCode,
						headers.ToLookup(h => h.Key, h => h.Value), response.ErrorException);
					_requestErrorHandler.Handle(exception);
					return exception.ToFailedTryResult<IDictionary<string, string>>();
				}

				// Overwrites any existing file. An empty or missing body still creates an empty
				// file.
				System.IO.File.WriteAllBytes(fileName, response.RawBytes ?? Array.Empty<byte>());
				// The header map becomes a successful result.
				return headers;
			}
			catch (Exception exception)
			{
				// Network errors, file-system errors and cancellation all end here as a failed
				// result and do not pass through the error handler.
				return exception.ToFailedTryResult<IDictionary<string, string>>();
			}
		}
	}
}
