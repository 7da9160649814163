/*
 * The contract of CollectionsApi: one method per collection operation. Each takes a token and an
 * optional cancellation token, and most are keyed by a collection id, plus an item id for
 * membership.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Collections.Responses;

namespace Library.Api.Collections
{
	public interface ICollectionsApi
	{
		Task<Response<IReadOnlyCollection<CollectionResponse>>> GetCollectionsAsync(string token, CancellationToken cancellationToken = default);
		Task<Response<CollectionResponse>> GetCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default);
		Task<Response<IReadOnlyCollection<CollectionInfoResponse>>> GetCollectionsInfoAsync(string token, CancellationToken cancellationToken = default);
		Task<Response<CollectionInfoResponse>> GetCollectionInfoAsync(string token, int collectionId, CancellationToken cancellationToken = default);
		Task<Response<CollectionResponse>> AddCollectionAsync(string token, string collectionName, CancellationToken cancellationToken = default);
		Task<Response<CollectionResponse>> EditCollectionAsync(string token, int collectionId, string collectionName, CancellationToken cancellationToken = default);
		/// <summary>
		/// Answers with the untyped Response, so a deletion brings no collection back.
		/// </summary>
		Task<Response> DeleteCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default);
		/// <summary>
		/// Sharing and unsharing both answer with the collection.
		/// </summary>
		Task<Response<CollectionResponse>> AddShareCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default);
		Task<Response<CollectionResponse>> DeleteShareCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default);
		Task<Response<CollectionResponse>> AddAccessCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default);
		/// <summary>
		/// Like the collection deletion, removing access answers with the untyped Response.
		/// </summary>
		Task<Response> DeleteAccessCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default);
		Task<Response<CollectionResponse>> AddCopyCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default);
		/// <summary>
		/// Adding an item yields a CollectionItemResponse, whereas the item removals yield a
		/// CollectionResponse.
		/// </summary>
		Task<Response<CollectionItemResponse>> AddItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default);
		Task<Response<CollectionItemResponse>> AddPersonalItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default);
		Task<Response<CollectionResponse>> DeleteItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default);
		Task<Response<CollectionResponse>> DeletePersonalItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default);
		/// <summary>
		/// Removes every item at once rather than one by id.
		/// </summary>
		Task<Response<CollectionResponse>> DeleteAllItemsCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default);
	}
}
