/*
 * Every public method is a one-line wrapper. It passes a lambda for one API call, a mapping to
 * DTOs and a short action phrase to the two private ExecuteAsync helpers. The inner helper checks
 * connectivity, runs the call, judges the reply and converts exceptions into failed results. The
 * outer helper unwraps the typed reply and runs the mapping in its own try. The action phrase is
 * spliced into each error message, so every failure names its operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.Collections;
using Library.Domain.DTO;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Services.Exceptions;
using Library.Services.Extensions;
using Library.Services.Network;

namespace Library.Services.Collections
{
    /// <summary>
    /// Every operation checks connectivity, calls the API and maps the answer. A 404 from the
    /// server becomes CollectionsServiceNotFoundException, any other failure
    /// CollectionsServiceException, both inside a failed result.
    /// </summary>
    public class CollectionsService : ICollectionsService
    {
        private readonly ICollectionsApi _collectionsApi;
        private readonly INetworkCheckService _networkCheckService;

        public CollectionsService(ICollectionsApi collectionsApi, INetworkCheckService networkCheckService)
        {
            _collectionsApi = collectionsApi;
            _networkCheckService = networkCheckService;
        }

        /// <summary>
        /// The cast to IReadOnlyCollection fixes TResult to the interface type; without it TResult
        /// would be inferred as the array type and would not match the declared return type.
        /// </summary>
        public Task<TryResult<IReadOnlyCollection<CollectionDto>>> GetCollectionsAsync(string token, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.GetCollectionsAsync(token, cancellationToken),
                r => (IReadOnlyCollection<CollectionDto>)r.Select(c => c.ToDto()).ToArray(), "get collections");

        public Task<TryResult<CollectionDto>> GetCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.GetCollectionAsync(token, collectionId, cancellationToken), r => r.ToDto(), "get collection");

        public Task<TryResult<IReadOnlyCollection<CollectionInfoDto>>> GetCollectionsInfoAsync(string token, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.GetCollectionsInfoAsync(token, cancellationToken),
                r => (IReadOnlyCollection<CollectionInfoDto>)r.Select(c => c.ToDto()).ToArray(), "get collections info");

        public Task<TryResult<CollectionInfoDto>> GetCollectionInfoAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.GetCollectionInfoAsync(token, collectionId, cancellationToken), r => r.ToDto(), "get collection info");

        public Task<TryResult<CollectionDto>> AddCollectionAsync(string token, string collectionName, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.AddCollectionAsync(token, collectionName, cancellationToken), r => r.ToDto(), "add collection");

        public Task<TryResult<CollectionDto>> EditCollectionAsync(string token, int collectionId, string collectionName, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.EditCollectionAsync(token, collectionId, collectionName, cancellationToken), r => r.ToDto(), "edit collection");

        /// <summary>
        /// Uses the non-mapping helper and drops the Response payload with ChangePayload, leaving
        /// only success or failure; DeleteAccessCollectionAsync does the same.
        /// </summary>
        public async Task<TryResult> DeleteCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => (await ExecuteAsync(() => _collectionsApi.DeleteCollectionAsync(token, collectionId, cancellationToken), "delete collection").ConfigureAwait(false)).ChangePayload();

        public Task<TryResult<CollectionDto>> AddShareCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.AddShareCollectionAsync(token, collectionId, cancellationToken), r => r.ToDto(), "add share collection");

        public Task<TryResult<CollectionDto>> DeleteShareCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.DeleteShareCollectionAsync(token, collectionId, cancellationToken), r => r.ToDto(), "delete share collection");

        public Task<TryResult<CollectionDto>> AddAccessCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.AddAccessCollectionAsync(token, collectionId, cancellationToken), r => r.ToDto(), "add access collection");

        public async Task<TryResult> DeleteAccessCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => (await ExecuteAsync(() => _collectionsApi.DeleteAccessCollectionAsync(token, collectionId, cancellationToken), "delete access collection").ConfigureAwait(false)).ChangePayload();

        public Task<TryResult<CollectionDto>> AddCopyCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.AddCopyCollectionAsync(token, collectionId, cancellationToken), r => r.ToDto(), "add copy collection");

        public Task<TryResult<CollectionItemDto>> AddItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.AddItemCollectionAsync(token, collectionId, itemId, cancellationToken), r => r.ToDto(), "add item collection");

        public Task<TryResult<CollectionItemDto>> AddPersonalItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.AddPersonalItemCollectionAsync(token, collectionId, itemId, cancellationToken), r => r.ToDto(), "add personal item collection");

        public Task<TryResult<CollectionDto>> DeleteItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.DeleteItemCollectionAsync(token, collectionId, itemId, cancellationToken), r => r.ToDto(), "delete item collection");

        public Task<TryResult<CollectionDto>> DeletePersonalItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.DeletePersonalItemCollectionAsync(token, collectionId, itemId, cancellationToken), r => r.ToDto(), "delete personal item collection");

        public Task<TryResult<CollectionDto>> DeleteAllItemsCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
            => ExecuteAsync(() => _collectionsApi.DeleteAllItemsCollectionAsync(token, collectionId, cancellationToken), r => r.ToDto(), "delete all items collection");

        /// <summary>
        /// Two stages: the inner helper judges the reply, then the mapping converts its Result. An
        /// exception from either the call or the mapping becomes a failed result.
        /// </summary>
        private async Task<TryResult<TResult>> ExecuteAsync<TResponse, TResult>(Func<Task<Response<TResponse>>> call, Func<TResponse, TResult> map, string action)
        {
            var response = await ExecuteAsync(call, action).ConfigureAwait(false);
            if (response.IsFaulted)
            {
                // A failure from the inner helper is re-typed for TResult without running the
                // mapping.
                return response.ChangePayload();
            }

            try
            {
                // The inner helper returns the reply as the base Response type. The cast restores
                // Response<TResponse> so that its Result can be read, and it holds because the
                // call lambda returns that type.
                return map(((Response<TResponse>)response.Value).Result);
            }
            catch (Exception exception)
            {
                // Example message: the action "get collection" gives "Can't get collection on
                // server".
                return new CollectionsServiceException($"Can't {action} on server", exception).ToFailedTryResult();
            }
        }

        /// <summary>
        /// The constraint on Response lets Status and Error be read for every call, whatever its
        /// payload.
        /// </summary>
        private async Task<TryResult<Response>> ExecuteAsync<TResponse>(Func<Task<TResponse>> call, string action) where TResponse : Response
        {
            // When offline, the call lambda is never invoked.
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new CollectionsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await call().ConfigureAwait(false);

                // A reply fails when its status is Error or when it carries any error text, even
                // with a status other than Error.
                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    // The prefix "Retrieve" is used for every action, so "add collection" gives
                    // "Retrieve add collection error: [status] text".
                    return new CollectionsServiceException($"Retrieve {action} error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // The whole reply becomes the success payload, and the mapping overload unwraps
                // it.
                return response;
            }
            catch (SendRequestException exception) when (exception.StatusCode == HttpStatusCode.NotFound)
            {
                // Only a SendRequestException carrying 404 lands here; other status codes and
                // other exception types fall to the general catch. Callers can spot a missing
                // collection by this subclass.
                return new CollectionsServiceNotFoundException($"Can't {action}: not found on server", exception).ToFailedTryResult();
            }
            catch (Exception exception)
            {
                // Cancellation and every other exception from the call end here with the original
                // as the inner exception.
                return new CollectionsServiceException($"Can't {action} on server", exception).ToFailedTryResult();
            }
        }
    }
}
