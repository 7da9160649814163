/*
 * Declares the asynchronous collections contract at provider level, extending the base provider
 * for CollectionDto. The two getters take no token. Every call that creates, renames, deletes,
 * shares, grants access to, copies or edits a collection takes a token string as its first
 * argument. Each call returns a TryResult, typed with a CollectionItem or CollectionModelItem when
 * one is produced.
 */
using Library.Domain.DTO;
using Library.Domain.Models;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library.Data.Providers.Collections
{
    public interface ICollectionsProvider : IBaseProvider<CollectionDto>
    {
        /// <summary>
        /// Takes a string item id, unlike the int collection ids used by the other calls.
        /// </summary>
        Task<TryResult> DeletePartialCacheAsync(string itemId);


        Task<TryResult<ICollection<CollectionItem>>> GetCollectionsAsync();

        Task<TryResult<CollectionItem>> GetCollectionAsync(int collectionId);

        Task<TryResult<CollectionItem>> AddCollectionAsync(string token, string collectionName);

        Task<TryResult> UpdateCollectionAsync(string token, int collectionId, string collectionName);

        Task<TryResult> DeleteCollectionAsync(string token, int collectionId);


        Task<TryResult<CollectionItem>> AddShareCollectionAsync(string token, int collectionId);

        Task<TryResult> DeleteShareCollectionAsync(string token, int collectionId);


        Task<TryResult<CollectionItem>> AddAccessCollectionAsync(string token, int collectionId);

        Task<TryResult> DeleteAccessCollectionAsync(string token, int collectionId);


        Task<TryResult<CollectionItem>> AddCopyCollectionAsync(string token, int collectionId);


        Task<TryResult<CollectionModelItem>> AddCollectionItemAsync(string token, int collectionId, string itemId);

        Task<TryResult> DeleteCollectionItemAsync(string token, int collectionId, CollectionModelItem collectionModelItem);

        Task<TryResult> DeleteCollectionAllItemsAsync(string token, int collectionId);


        /// <summary>
        /// Takes only the token, with no collection id.
        /// </summary>
        Task<TryResult> UpdateHistoryCollectionAsync(string token);
    }
}
