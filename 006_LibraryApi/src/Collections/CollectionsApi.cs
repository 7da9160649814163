/*
 * Maps each collection operation to one HTTP call under api/v1/collections, sent to the catalogue
 * API address list. A collection is named by its id in the path, and a sub-path picks the
 * operation: info for summaries, share and access to add or drop sharing, copy to duplicate, and
 * items or personalItems with an item id for membership. Each method hands its token straight to
 * SendRequestAsync of ApiBase. Only create and rename send a body, a CollectionRequest holding the
 * name.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Collections.Requests;
using Library.Api.Collections.Responses;
using RestSharp;

namespace Library.Api.Collections
{
	/// <summary>
	/// One call per collection operation; "access" is another user's shared collection the user
	/// joined.
	/// </summary>
	public class CollectionsApi : ApiBase, ICollectionsApi
	{
		/// <summary>
		/// Every path below is built from this base route, so changing it moves all seventeen
		/// calls.
		/// </summary>
		private const string Route = "api/v1/collections";

		public CollectionsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
			: base(baseUrlProvider, requestErrorHandler)
		{
		}

		/// <summary>
		/// A GET on the bare route lists the collections. The token has no default here, unlike in
		/// CategoriesApi.
		/// </summary>
		public Task<Response<IReadOnlyCollection<CollectionResponse>>> GetCollectionsAsync(string token, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<IReadOnlyCollection<CollectionResponse>>>(Route, Method.Get, token, cancellationToken);

		public Task<Response<CollectionResponse>> GetCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}", Method.Get, token, cancellationToken);

		/// <summary>
		/// The info calls read /info: this one for all collections, GetCollectionInfoAsync for one
		/// id. For example, collection 7 gives api/v1/collections/7/info.
		/// </summary>
		public Task<Response<IReadOnlyCollection<CollectionInfoResponse>>> GetCollectionsInfoAsync(string token, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<IReadOnlyCollection<CollectionInfoResponse>>>($"{Route}/info", Method.Get, token, cancellationToken);

		public Task<Response<CollectionInfoResponse>> GetCollectionInfoAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionInfoResponse>>($"{Route}/{collectionId}/info", Method.Get, token, cancellationToken);

		/// <summary>
		/// A POST on the bare route creates a collection. EditCollectionAsync sends the same body
		/// with PUT to the id path, so the name is the only thing these calls change.
		/// </summary>
		public Task<Response<CollectionResponse>> AddCollectionAsync(string token, string collectionName, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>(Route, Method.Post, token,
				request => request.AddBody(new CollectionRequest { Name = collectionName }), cancellationToken);

		public Task<Response<CollectionResponse>> EditCollectionAsync(string token, int collectionId, string collectionName, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}", Method.Put, token,
				request => request.AddBody(new CollectionRequest { Name = collectionName }), cancellationToken);

		/// <summary>
		/// Returns the untyped Response, so no collection comes back. The share and item deletions
		/// answer with a CollectionResponse instead.
		/// </summary>
		public Task<Response> DeleteCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response>($"{Route}/{collectionId}", Method.Delete, token, cancellationToken);

		/// <summary>
		/// Sharing is switched on with POST and off with DELETE on the same /share path, and both
		/// answer with the collection.
		/// </summary>
		public Task<Response<CollectionResponse>> AddShareCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}/share", Method.Post, token, cancellationToken);

		public Task<Response<CollectionResponse>> DeleteShareCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}/share", Method.Delete, token, cancellationToken);

		/// <summary>
		/// The user's access is added with POST and removed with DELETE on /access. Only the POST
		/// answers with a collection.
		/// </summary>
		public Task<Response<CollectionResponse>> AddAccessCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}/access", Method.Post, token, cancellationToken);

		/// <summary>
		/// The server answers 404 when the user has no access to the collection.
		/// </summary>
		public Task<Response> DeleteAccessCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response>($"{Route}/{collectionId}/access", Method.Delete, token, cancellationToken);

		/// <summary>
		/// A POST on /copy answers with a CollectionResponse, like the other POSTs on a collection
		/// id.
		/// </summary>
		public Task<Response<CollectionResponse>> AddCopyCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}/copy", Method.Post, token, cancellationToken);

		/// <summary>
		/// Item ids are strings and are put into the path as given. For example, collection 7 and
		/// item a1 give api/v1/collections/7/items/a1.
		/// </summary>
		public Task<Response<CollectionItemResponse>> AddItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionItemResponse>>($"{Route}/{collectionId}/items/{itemId}", Method.Post, token, cancellationToken);

		/// <summary>
		/// The personalItems calls mirror the items calls. Adding answers with only the item entry,
		/// while removing answers with the whole collection.
		/// </summary>
		public Task<Response<CollectionItemResponse>> AddPersonalItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionItemResponse>>($"{Route}/{collectionId}/personalItems/{itemId}", Method.Post, token, cancellationToken);

		public Task<Response<CollectionResponse>> DeleteItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}/items/{itemId}", Method.Delete, token, cancellationToken);

		public Task<Response<CollectionResponse>> DeletePersonalItemCollectionAsync(string token, int collectionId, string itemId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}/personalItems/{itemId}", Method.Delete, token, cancellationToken);

		/// <summary>
		/// A DELETE on /items with no item id empties the whole collection. Don't confuse it with
		/// DeleteItemCollectionAsync, whose path ends with the item id.
		/// </summary>
		public Task<Response<CollectionResponse>> DeleteAllItemsCollectionAsync(string token, int collectionId, CancellationToken cancellationToken = default)
			=> SendRequestAsync<Response<CollectionResponse>>($"{Route}/{collectionId}/items", Method.Delete, token, cancellationToken);
	}
}
