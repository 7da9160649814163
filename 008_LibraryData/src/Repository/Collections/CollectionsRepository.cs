/*
 * Keeps collections in the "Collections" table and their links to items in the "CollectionToItem"
 * table. Collection calls go straight to the base repository. Link calls go through the private
 * nested CollectionItemsTable, a second repository over the same database that makes the base
 * delete methods public and fixes the update condition to one collection and item pair. Key values
 * fill the @k0 and @k1 placeholders in the order given.
 */
using Library.Data.Database;
using Library.Domain.Entities;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Library.Data.Repository.Collections
{
    public class CollectionsRepository : BaseRepository<Collection>, ICollectionsRepository
    {
        /// <summary>
        /// Built in the constructor from the same IDatabase, so both tables are reached through one
        /// database.
        /// </summary>
        private readonly CollectionItemsTable _collectionItems;

        public CollectionsRepository(IDatabase database) : base(database, "Collections")
        {
            _collectionItems = new CollectionItemsTable(database);
        }

        public Task<TryResult<IEnumerable<Collection>>> GetCollectionsAsync() => SelectAsync();

        public Task<TryResult<IEnumerable<CollectionToItem>>> GetCollectionItemsAsync() => _collectionItems.GetAsync();

        public Task<TryResult<IEnumerable<CollectionToItem>>> GetCollectionItemsAsync(int collectionId) => _collectionItems.GetAsync("CollectionId = @k0", collectionId);

        public Task<TryResult> AddCollectionAsync(Collection collection) => InsertAsync(new[] { collection });

        public Task<TryResult> UpdateCollectionAsync(int collectionId, Collection collection) => UpdateAsync("Id = @k0", new[] { collection }, _ => new object[] { collectionId });

        public Task<TryResult> DeleteCollectionAsync(int collectionId) => DeleteAsync("Id = @k0", collectionId);

        public Task<TryResult> AddCollectionItemAsync(CollectionToItem collectionToItem) => _collectionItems.AddAsync(new[] { collectionToItem });

        public Task<TryResult> AddCollectionItemsAsync(IEnumerable<CollectionToItem> collectionToItems) => _collectionItems.AddAsync(collectionToItems);

        public Task<TryResult> UpdateCollectionItemAsync(int collectionId, string itemId, CollectionToItem collectionToItem) =>
            _collectionItems.UpdateAsync(new[] { collectionToItem }, new object[] { collectionId, itemId });

        public Task<TryResult> DeleteCollectionItemAsync(int collectionId, string itemId) => _collectionItems.DeleteAsync(ItemCondition, collectionId, itemId);

        /// <summary>
        /// Deletes every link of the collection. The collection row itself is in another table and
        /// stays; DeleteCollectionAsync removes it.
        /// </summary>
        public Task<TryResult> DeleteCollectionItemsAsync(int collectionId) => _collectionItems.DeleteAsync("CollectionId = @k0", collectionId);

        /// <summary>
        /// Each item id becomes its own key pair with the same collection id. For example,
        /// collection 5 with items "a" and "b" gives {5, "a"} and {5, "b"}, each matched against
        /// ItemCondition.
        /// </summary>
        public Task<TryResult> DeleteCollectionItemsAsync(int collectionId, IEnumerable<string> itemIds) =>
            _collectionItems.DeleteAsync(ItemCondition, itemIds.Select(itemId => new object[] { collectionId, itemId }));

        private const string ItemCondition = "CollectionId = @k0 AND ItemId = @k1";

        /// <summary>
        /// The link rows between collections and items.
        /// </summary>
        private class CollectionItemsTable : BaseRepository<CollectionToItem>
        {
            public CollectionItemsTable(IDatabase database) : base(database, "CollectionToItem")
            {
            }

            public Task<TryResult<IEnumerable<CollectionToItem>>> GetAsync(string condition = null, params object[] keys) => SelectAsync(condition, keys);

            public Task<TryResult> AddAsync(IEnumerable<CollectionToItem> collectionToItems) => InsertAsync(collectionToItems);

            /// <summary>
            /// Every row gets the same keys, so all the rows are matched to the one collection and
            /// item pair the caller gave.
            /// </summary>
            public Task<TryResult> UpdateAsync(IEnumerable<CollectionToItem> collectionToItems, object[] keys) => UpdateAsync(ItemCondition, collectionToItems, _ => keys);

            /// <summary>
            /// new hides the base method so the outer class can call it; it only forwards the call.
            /// </summary>
            public new Task<TryResult> DeleteAsync(string condition, params object[] keys) => base.DeleteAsync(condition, keys);

            public new Task<TryResult> DeleteAsync(string condition, IEnumerable<object[]> keys) => base.DeleteAsync(condition, keys);
        }
    }
}
