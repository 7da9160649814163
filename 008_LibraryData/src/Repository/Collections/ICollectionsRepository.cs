/*
 * Declares storage operations for Collection entities and for the CollectionToItem links that
 * place items in them. Collections are addressed by an int id. A link is addressed by that
 * collection id plus a string item id. Deletes can remove one link, every link of a collection, or
 * a chosen set of item ids within it.
 */
using Library.Domain.Entities;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library.Data.Repository.Collections
{
    public interface ICollectionsRepository
    {
        Task<TryResult<IEnumerable<Collection>>> GetCollectionsAsync();


        /// <summary>
        /// With no argument it returns the links of every collection, not of one.
        /// </summary>
        Task<TryResult<IEnumerable<CollectionToItem>>> GetCollectionItemsAsync();

        Task<TryResult<IEnumerable<CollectionToItem>>> GetCollectionItemsAsync(int collectionId);


        Task<TryResult> AddCollectionAsync(Collection collection);

        Task<TryResult> UpdateCollectionAsync(int collectionId, Collection collection);

        Task<TryResult> DeleteCollectionAsync(int collectionId);


        Task<TryResult> AddCollectionItemAsync(CollectionToItem collectionToItem);

        /// <summary>
        /// Batch form of AddCollectionItemAsync for a sequence of links.
        /// </summary>
        Task<TryResult> AddCollectionItemsAsync(IEnumerable<CollectionToItem> collectionToItems);

        Task<TryResult> UpdateCollectionItemAsync(int collectionId, string itemId, CollectionToItem collectionToItem);

        Task<TryResult> DeleteCollectionItemAsync(int collectionId, string itemId);

        Task<TryResult> DeleteCollectionItemsAsync(int collectionId);

        Task<TryResult> DeleteCollectionItemsAsync(int collectionId, IEnumerable<string> itemIds);
    }
}
