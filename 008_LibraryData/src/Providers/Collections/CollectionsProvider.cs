/*
 * Keeps an in-memory cache of the user's collections and their items, stored in a local repository
 * and kept in step with a remote collections service. InitializeCacheInternalAsync fills the cache
 * from the repository and resolves each stored item link through the items provider.
 * UpdateCacheInternalAsync brings the cache and repository in line with a batch of collection DTOs
 * by updating, deleting and adding whole collections. Every public method that changes state runs
 * inside ExecuteWithUpdateLockAsync, while the two getters go through WaitReadyAndGetValueAsync.
 * Most of the changing methods call the service with the user token first and touch the cache and
 * repository only after that call succeeds. All of them share one ConcurrentDictionary keyed by
 * collection id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Library.Analytics.Logger;
using Library.Common;
using Library.Data.Extensions;
using Library.Data.Providers.Items;
using Library.Data.Repository.Collections;
using Library.Domain.DTO;
using Library.Domain.Entities;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Services.Collections;
using Library.Services.Exceptions;

namespace Library.Data.Providers.Collections
{
    /// <summary>
    /// Cached collections are CollectionItem objects whose Items hold CollectionModelItem entries,
    /// each pairing a resolved item with the date it joined the collection.
    /// </summary>
    public class CollectionsProvider : BaseProvider<CollectionDto>, ICollectionsProvider
    {
        private readonly IItemsProvider _itemsProvider;
        private readonly ICollectionsService _collectionsService;
        private readonly ICollectionsRepository _collectionsRepository;

        /// <summary>
        /// Keyed by collection id. The CollectionItem values are changed in place by
        /// UpdateCollectionProperties and by Items edits, so a CollectionItem already returned to a
        /// caller shows later updates.
        /// </summary>
        private readonly ConcurrentDictionary<int, CollectionItem> _collections = new ConcurrentDictionary<int, CollectionItem>();

        public CollectionsProvider(
            ILogger logger,
            IItemsProvider itemsProvider,
            ICollectionsService collectionsService,
            ICollectionsRepository collectionsRepository) : base(logger)
        {
            _itemsProvider = itemsProvider;
            _collectionsService = collectionsService;
            _collectionsRepository = collectionsRepository;
        }

        /// <summary>
        /// The dictionary is cleared before anything is read, so if either repository read fails
        /// the method returns that failure and leaves the cache empty, not holding the previous
        /// contents.
        /// </summary>
        protected override async Task<TryResult> InitializeCacheInternalAsync()
        {
            _collections.Clear();
            var collections = await _collectionsRepository.GetCollectionsAsync().ConfigureAwait(false);
            if (collections.IsFaulted)
                return collections.ChangePayload();

            var collectionItems = await _collectionsRepository.GetCollectionItemsAsync().ConfigureAwait(false);
            if (collectionItems.IsFaulted)
                return collectionItems.ChangePayload();

            // Link rows are grouped by collection id, so rows (1,"a"), (1,"b") and (2,"c") give
            // groups 1→[a,b] and 2→[c]. A collection with no rows is not in the dictionary and
            // takes the empty-items branch below.
            var collectionItemGroups = collectionItems.Value.GroupBy(i => i.CollectionId).ToDictionary(g => g.Key);
            foreach (var collection in collections.Value)
            {
                IGrouping<int, CollectionToItem> group;
                if (!collectionItemGroups.TryGetValue(collection.Id, out group))
                {
                    _collections.TryAdd(collection.Id, collection.ToModel(Array.Empty<CollectionModelItem>(), CollectionCanBeActivated(collection)));
                    continue;
                }

                var collectionModelItems = new List<CollectionModelItem>();
                foreach (var collectionToItem in group)
                {
                    // Each linked item id is resolved through the items provider. If the lookup
                    // fails, the link row is deleted from the repository, so the next load does
                    // not try it again.
                    var item = await _itemsProvider.GetItemByIdAsync(collectionToItem.ItemId).ConfigureAwait(false);
                    if (item.IsFaulted)
                    {
                        await _collectionsRepository.DeleteCollectionItemAsync(collection.Id, collectionToItem.ItemId).ConfigureAwait(false);
                        continue;
                    }

                    // CreatedAt is kept in the link row as an invariant-culture string and is
                    // parsed back here as a UTC date.
                    collectionModelItems.Add(new CollectionModelItem
                    {
                        Item = item.Value,
                        CreatedAt = collectionToItem.CreatedAt.ParseAsUtcDateTime(CultureInfo.InvariantCulture)
                    });
                }

                var isCanBeActivated = CollectionCanBeActivated(collection);
                _collections.TryAdd(collection.Id, collection.ToModel(collectionModelItems, isCanBeActivated));
            }

            return TryResult.Success;
        }

        /// <summary>
        /// Returns false only for the collection whose name equals the fixed history name, using an
        /// exact == comparison. Every other collection can be activated.
        /// </summary>
        private static bool CollectionCanBeActivated(Collection collection)
            => collection.Name != ConfigurationTokens.FixedCollectionNameHistory;

        /// <summary>
        /// Removes one item id from every cached collection, both in the repository and in memory.
        /// The repository delete is issued for each collection, whether or not that collection
        /// holds the item.
        /// </summary>
        public Task<TryResult> DeletePartialCacheAsync(string itemId)
        {
            return ExecuteWithUpdateLockAsync(async () =>
            {
                foreach (var collection in _collections.Values)
                {
                    await _collectionsRepository.DeleteCollectionItemAsync(collection.Id, itemId).ConfigureAwait(false);
                    // The matches are copied with ToArray before removal, so Items is not changed
                    // while it is still being enumerated.
                    collection.Items.Where(item => item.Item.Id == itemId).ToArray().ForEach(collection.Items.Remove);
                }

                return TryResult.Success;
            });
        }

        /// <summary>
        /// A null batch does nothing. Otherwise the steps run in three phases: update the cached
        /// collections that are also in the batch, delete the cached ones that are missing from it,
        /// then add the new ones. For example, cached {1,2,3} and received {2,3,4} updates 2 and 3,
        /// deletes 1 and adds 4.
        /// </summary>
        protected override async Task UpdateCacheInternalAsync(IEnumerable<CollectionDto> collections)
        {
            if (collections == null)
                return;

            // Группируем коллекции на случай повторения в ответе
            var receivedCollections = collections.GroupBy(collection => collection.Id).ToDictionary(group => group.Key, group => group.First());

            // Актуализируем ранее загруженные коллекции
            foreach (var collection in _collections.Values)
            {
                // A cached collection that is missing from the batch is skipped here and removed
                // by the delete phase below.
                if (!receivedCollections.TryGetValue(collection.Id, out var receivedCollection))
                    continue;

                await UpdateCollectionCacheInternalAsync(collection, receivedCollection).ConfigureAwait(false);
            }

            // Удаленные или недоступные коллекции
            var idsForDelete = _collections.Keys.Except(receivedCollections.Keys);
            // idsForDelete is evaluated when this loop starts, over a snapshot of the dictionary
            // keys, so removing entries inside the loop is allowed. Collections added in the next
            // phase are never in it.
            foreach (var id in idsForDelete)
            {
                await DeleteCollectionCacheInternalAsync(id).ConfigureAwait(false);
            }

            // Добавленные родственниками коллекции
            var collectionsForAdd = receivedCollections.Where(p => !_collections.ContainsKey(p.Key)).Select(p => p.Value);
            // collectionsForAdd is evaluated lazily. By this point every id still absent from the
            // dictionary is a collection that was received but not cached.
            foreach (var collection in collectionsForAdd)
            {
                await AddCollectionCacheInternalAsync(collection).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Обновляет элементы коллекции (фиксированные и персональные)
        /// </summary>
        private async Task UpdateCollectionCacheInternalAsync(CollectionItem oldCollection, CollectionDto receivedCollection)
        {
            // The repository is written only when a compared property differs. The items are
            // reconciled below in either case, because Equals does not look at them.
            if (!Equals(oldCollection, receivedCollection))
            {
                // Обновляем свойства коллекции, если они отличаются
                UpdateCollectionProperties(oldCollection, receivedCollection);

                await _collectionsRepository.UpdateCollectionAsync(receivedCollection.Id, receivedCollection.ToEntity()).ConfigureAwait(false);
            }

            // Фиксированные и персональные элементы коллекции
            var receivedItems = receivedCollection.Items.EmptyIfNull().Concat(receivedCollection.PersonalItems.EmptyIfNull())
                                                  .GroupBy(item => item.Id)
                                                  .ToDictionary(group => group.Key, group => group.First());
            // receivedItems merges the fixed and personal lists by item id. Because Items comes
            // first in the concatenation, an id present in both lists keeps its fixed entry.
            var collectionItemsForAdd = new List<CollectionModelItem>();
            var collectionItemsForDelete = new List<CollectionModelItem>();
            // Each cached item is sorted into a bucket. Take cached A(t1) and B(t2) against
            // received B(t3) and C(t4). A is missing, so it is deleted. B has a new date, so it is
            // deleted and re-added with t3. C is added by the loop further down.
            foreach (var collectionItem in oldCollection.Items)
            {
                if (!receivedItems.TryGetValue(collectionItem.Item.Id, out var receivedItem))
                {
                    // Удаленные из коллекции
                    collectionItemsForDelete.Add(collectionItem);
                    continue;
                }

                // Обновляем коллекцию и дату обновления
                if (!collectionItem.CreatedAt.EqualsWithoutMillisecond(receivedItem.CreatedAt))
                {
                    // The old entry is marked for deletion before the lookup runs. If the item can
                    // no longer be resolved, it is dropped from the cache and the repository with
                    // nothing put back.
                    collectionItemsForDelete.Add(collectionItem);
                    var item = await _itemsProvider.GetItemByIdAsync(receivedItem.Id).ConfigureAwait(false);
                    if (item.IsFaulted)
                        continue;

                    collectionItemsForAdd.Add(new CollectionModelItem { Item = item.Value, CreatedAt = receivedItem.CreatedAt });
                }
            }

            // Добавленные в коллекцию родственниками
            var oldItemIds = oldCollection.Items.Select(item => item.Item.Id).ToHashSet();
            // oldItemIds is captured before any removal, so items re-added for a date change are
            // not counted again here; an id the response repeats is added once.
            var itemsForAdd = receivedCollection.Items.EmptyIfNull().Concat(receivedCollection.PersonalItems.EmptyIfNull())
                                                .Where(item => !oldItemIds.Contains(item.Id))
                                                .GroupBy(item => item.Id).Select(group => group.First())
                                                .ToArray();
            // Items that cannot be resolved through the items provider are skipped. They are not
            // cached and not written to the repository.
            foreach (var receivedItem in itemsForAdd)
            {
                var item = await _itemsProvider.GetItemByIdAsync(receivedItem.Id).ConfigureAwait(false);
                if (item.IsFaulted)
                    continue;

                collectionItemsForAdd.Add(new CollectionModelItem { Item = item.Value, CreatedAt = receivedItem.CreatedAt });
            }

            // Обновление элементов коллекции в кэше и в БД
            if (collectionItemsForDelete.Any())
            {
                // Deleting must come before adding. DeleteCollectionItemsAsync works by item id,
                // and an item whose date changed has its id in both lists, so deleting after
                // adding would remove the link row just written.
                collectionItemsForDelete.ForEach(p => oldCollection.Items.Remove(p));
                await _collectionsRepository.DeleteCollectionItemsAsync(receivedCollection.Id, collectionItemsForDelete.Select(item => item.Item.Id)).ConfigureAwait(false);
            }

            if (collectionItemsForAdd.Any())
            {
                collectionItemsForAdd.ForEach(oldCollection.Items.Add);

                // New link rows store CreatedAt as an invariant-culture string, the same form
                // InitializeCacheInternalAsync parses when loading.
                var collectionToItems = collectionItemsForAdd.Select(item => new CollectionToItem
                {
                    CollectionId = receivedCollection.Id,
                    ItemId = item.Item.Id,
                    CreatedAt = item.CreatedAt.ToString(CultureInfo.InvariantCulture)
                });
                await _collectionsRepository.AddCollectionItemsAsync(collectionToItems).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Copies the nine server-side properties onto the cached object in place. Id and Items are
        /// left as they are.
        /// </summary>
        private static void UpdateCollectionProperties(CollectionItem collection, CollectionDto collectionDto)
        {
            collection.Name = collectionDto.Name;
            collection.IsFixed = collectionDto.IsFixed;
            collection.IsShareLocked = collectionDto.IsShareLocked;
            collection.IsAddItemLocked = collectionDto.IsAddItemLocked;
            collection.IsDeleteItemLocked = collectionDto.IsDeleteItemLocked;
            collection.CanBeShared = collectionDto.CanBeShared;
            collection.CreatedAt = collectionDto.CreatedAt;
            collection.UpdatedAt = collectionDto.UpdatedAt;
            collection.OwnerName = collectionDto.OwnerName;
        }

        /// <summary>
        /// Compares Id and the same nine properties that UpdateCollectionProperties copies. Name
        /// and OwnerName go through IsEquals and the rest through ==. Items are not compared. A
        /// call with a CollectionItem and a CollectionDto binds to this typed static overload.
        /// </summary>
        private static bool Equals(CollectionItem oldCollection, CollectionDto receivedCollection)
        {
            return oldCollection.Id == receivedCollection.Id
                   && oldCollection.Name.IsEquals(receivedCollection.Name)
                   && oldCollection.IsFixed == receivedCollection.IsFixed
                   && oldCollection.IsShareLocked == receivedCollection.IsShareLocked
                   && oldCollection.IsAddItemLocked == receivedCollection.IsAddItemLocked
                   && oldCollection.IsDeleteItemLocked == receivedCollection.IsDeleteItemLocked
                   && oldCollection.CanBeShared == receivedCollection.CanBeShared
                   && oldCollection.CreatedAt == receivedCollection.CreatedAt
                   && oldCollection.UpdatedAt == receivedCollection.UpdatedAt
                   && oldCollection.OwnerName.IsEquals(receivedCollection.OwnerName);
        }

        /// <summary>
        /// Removes the collection's link rows, then its collection row, then the cache entry.
        /// DeleteCollectionAsync and DeleteAccessCollectionAsync follow the same order. No service
        /// call is made here.
        /// </summary>
        private async Task DeleteCollectionCacheInternalAsync(int id)
        {
            // Удаляем коллекцию и коллекции с элементами у пользователя
            await _collectionsRepository.DeleteCollectionItemsAsync(id).ConfigureAwait(false);
            await _collectionsRepository.DeleteCollectionAsync(id).ConfigureAwait(false);

            _collections.TryRemove(id, out _);
        }

        /// <summary>
        /// Stores the collection row first, then resolves the fixed and personal items. It writes
        /// link rows only for the items that resolved, then caches the model. If the id is already
        /// cached, TryAdd keeps the existing entry, and the returned object is not the cached one.
        /// </summary>
        private async Task<CollectionItem> AddCollectionCacheInternalAsync(CollectionDto collection)
        {
            // Добавляем коллекцию
            var entity = collection.ToEntity();
            await _collectionsRepository.AddCollectionAsync(entity).ConfigureAwait(false);

            var collectionItems = new List<CollectionModelItem>();
            foreach (var collectionItem in collection.Items.EmptyIfNull().Concat(collection.PersonalItems.EmptyIfNull()))
            {
                var item = await _itemsProvider.GetItemByIdAsync(collectionItem.Id).ConfigureAwait(false);
                if (item.IsFaulted)
                    continue;

                collectionItems.Add(new CollectionModelItem { Item = item.Value, CreatedAt = collectionItem.CreatedAt });
            }

            // Добавляем элементы коллекции
            if (collectionItems.Any())
            {
                var collectionToItems = collectionItems.Select(item => new CollectionToItem
                {
                    CollectionId = collection.Id,
                    ItemId = item.Item.Id,
                    CreatedAt = item.CreatedAt.ToString(CultureInfo.InvariantCulture)
                });
                await _collectionsRepository.AddCollectionItemsAsync(collectionToItems).ConfigureAwait(false);
            }

            // The model is built from the stored entity, so the activation flag is worked out from
            // the entity's name.
            var addedCollection = entity.ToModel(collectionItems, CollectionCanBeActivated(entity));
            _collections.TryAdd(collection.Id, addedCollection);
            return addedCollection;
        }

        /// <summary>
        /// ConcurrentDictionary.Values returns a point-in-time copy of the values, but the
        /// CollectionItem objects inside it are the live cached instances.
        /// </summary>
        public Task<TryResult<ICollection<CollectionItem>>> GetCollectionsAsync()
            => WaitReadyAndGetValueAsync<ICollection<CollectionItem>>(() => _collections.Values);

        public Task<TryResult<CollectionItem>> GetCollectionAsync(int collectionId)
            => WaitReadyAndGetValueAsync<CollectionItem>(() => GetCollectionInternal(collectionId));

        /// <summary>
        /// An unknown id gives a failed result wrapping KeyNotFoundException. The mutating methods
        /// call this first so they stop before contacting the service.
        /// </summary>
        private TryResult<CollectionItem> GetCollectionInternal(int collectionId)
        {
            if (!_collections.TryGetValue(collectionId, out var collection))
                return new KeyNotFoundException($"Not found collection {collectionId}").ToFailedTryResult<CollectionItem>();

            return collection;
        }

        /// <summary>
        /// No cache check is made, because the service assigns the new id. The new collection is
        /// cached with an empty item list.
        /// </summary>
        public Task<TryResult<CollectionItem>> AddCollectionAsync(string token, string collectionName)
        {
            return ExecuteWithUpdateLockAsync<CollectionItem>(async () =>
            {
                var collection = await _collectionsService.AddCollectionAsync(token, collectionName).ConfigureAwait(false);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                var entity = collection.Value.ToEntity();
                await _collectionsRepository.AddCollectionAsync(entity).ConfigureAwait(false);

                var collectionItem = entity.ToModel(Array.Empty<CollectionModelItem>(), CollectionCanBeActivated(entity));
                _collections.TryAdd(collection.Value.Id, collectionItem);

                return collectionItem;
            });
        }

        /// <summary>
        /// The cache check comes first, so an unknown id never reaches the service. If the edit
        /// fails, neither the cache nor the repository changes. The cached object is updated from
        /// the returned DTO before the repository write.
        /// </summary>
        public Task<TryResult> UpdateCollectionAsync(string token, int collectionId, string collectionName)
        {
            return ExecuteWithUpdateLockAsync(async () =>
            {
                var collection = GetCollectionInternal(collectionId);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                var editResult = await _collectionsService.EditCollectionAsync(token, collectionId, collectionName).ConfigureAwait(false);
                if (editResult.IsFaulted)
                    return editResult.ChangePayload();

                UpdateCollectionProperties(collection.Value, editResult.Value);

                await _collectionsRepository.UpdateCollectionAsync(collectionId, editResult.Value.ToEntity()).ConfigureAwait(false);

                return TryResult.Success;
            });
        }

        /// <summary>
        /// Deletion runs service first, then link rows, then the collection row, then the cache
        /// entry. A service failure stops the method with everything local untouched.
        /// </summary>
        public Task<TryResult> DeleteCollectionAsync(string token, int collectionId)
        {
            return ExecuteWithUpdateLockAsync(async () =>
            {
                var getResult = GetCollectionInternal(collectionId);
                if (getResult.IsFaulted)
                    return getResult.ChangePayload();

                var deleteResult = await _collectionsService.DeleteCollectionAsync(token, collectionId).ConfigureAwait(false);
                if (deleteResult.IsFaulted)
                    return deleteResult.ChangePayload();

                await _collectionsRepository.DeleteCollectionItemsAsync(collectionId).ConfigureAwait(false);
                await _collectionsRepository.DeleteCollectionAsync(collectionId).ConfigureAwait(false);

                _collections.TryRemove(collectionId, out _);

                return TryResult.Success;
            });
        }

        /// <summary>
        /// Returns the same cached instance, now carrying the properties the share call returned.
        /// </summary>
        public Task<TryResult<CollectionItem>> AddShareCollectionAsync(string token, int collectionId)
        {
            return ExecuteWithUpdateLockAsync<CollectionItem>(async () =>
            {
                var collection = GetCollectionInternal(collectionId);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                var shareResult = await _collectionsService.AddShareCollectionAsync(token, collectionId).ConfigureAwait(false);
                if (shareResult.IsFaulted)
                    return shareResult.ChangePayload();

                UpdateCollectionProperties(collection.Value, shareResult.Value);

                await _collectionsRepository.UpdateCollectionAsync(collectionId, shareResult.Value.ToEntity()).ConfigureAwait(false);

                return collection.Value;
            });
        }

        /// <summary>
        /// Same flow as AddShareCollectionAsync, but it returns only success or failure.
        /// </summary>
        public Task<TryResult> DeleteShareCollectionAsync(string token, int collectionId)
        {
            return ExecuteWithUpdateLockAsync(async () =>
            {
                var collection = GetCollectionInternal(collectionId);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                var deleteResult = await _collectionsService.DeleteShareCollectionAsync(token, collectionId).ConfigureAwait(false);
                if (deleteResult.IsFaulted)
                    return deleteResult.ChangePayload();

                UpdateCollectionProperties(collection.Value, deleteResult.Value);

                await _collectionsRepository.UpdateCollectionAsync(collectionId, deleteResult.Value.ToEntity()).ConfigureAwait(false);

                return TryResult.Success;
            });
        }

        /// <summary>
        /// No cache check is made here. The access call returns an id, and the full collection,
        /// including its items, is fetched with that id and handed to
        /// AddCollectionCacheInternalAsync.
        /// </summary>
        public Task<TryResult<CollectionItem>> AddAccessCollectionAsync(string token, int collectionId)
        {
            return ExecuteWithUpdateLockAsync<CollectionItem>(async () =>
            {
                var accessResult = await _collectionsService.AddAccessCollectionAsync(token, collectionId).ConfigureAwait(false);
                if (accessResult.IsFaulted)
                    return accessResult.ChangePayload();

                var collection = await _collectionsService.GetCollectionAsync(token, accessResult.Value.Id).ConfigureAwait(false);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                return await AddCollectionCacheInternalAsync(collection.Value).ConfigureAwait(false);
            });
        }

        public Task<TryResult> DeleteAccessCollectionAsync(string token, int collectionId)
        {
            return ExecuteWithUpdateLockAsync(async () =>
            {
                var collection = GetCollectionInternal(collectionId);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                var deleteResult = await _collectionsService.DeleteAccessCollectionAsync(token, collectionId).ConfigureAwait(false);
                // A not-found error from the service still counts as success, so the local copy is
                // removed anyway. Any other failure returns with the cache and repository
                // unchanged.
                if (deleteResult.IsFaulted && !(deleteResult.Exception is CollectionsServiceNotFoundException))
                    return deleteResult.ChangePayload();

                await _collectionsRepository.DeleteCollectionItemsAsync(collectionId).ConfigureAwait(false);
                await _collectionsRepository.DeleteCollectionAsync(collectionId).ConfigureAwait(false);

                _collections.TryRemove(collectionId, out _);

                return TryResult.Success;
            });
        }

        /// <summary>
        /// The copy gets its own id from copyResult. That id, not collectionId, is used to fetch
        /// the collection and becomes its cache key.
        /// </summary>
        public Task<TryResult<CollectionItem>> AddCopyCollectionAsync(string token, int collectionId)
        {
            return ExecuteWithUpdateLockAsync<CollectionItem>(async () =>
            {
                var copyResult = await _collectionsService.AddCopyCollectionAsync(token, collectionId).ConfigureAwait(false);
                if (copyResult.IsFaulted)
                    return copyResult.ChangePayload();

                var collection = await _collectionsService.GetCollectionAsync(token, copyResult.Value.Id).ConfigureAwait(false);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                return await AddCollectionCacheInternalAsync(collection.Value).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// The item is resolved before the service call, because its IsPersonal flag picks the
        /// endpoint. The service result carries both the updated collection properties and the date
        /// the item was linked.
        /// </summary>
        public Task<TryResult<CollectionModelItem>> AddCollectionItemAsync(string token, int collectionId, string itemId)
        {
            return ExecuteWithUpdateLockAsync<CollectionModelItem>(async () =>
            {
                var collection = GetCollectionInternal(collectionId);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                var item = await _itemsProvider.GetItemByIdAsync(itemId).ConfigureAwait(false);
                if (item.IsFaulted)
                    return item.ChangePayload();

                var addCollectionItemResult =  item.Value.IsPersonal
                    ? await _collectionsService.AddPersonalItemCollectionAsync(token, collectionId, itemId).ConfigureAwait(false)
                    : await _collectionsService.AddItemCollectionAsync(token, collectionId, itemId).ConfigureAwait(false);
                if (addCollectionItemResult.IsFaulted)
                    return addCollectionItemResult.ChangePayload();

                UpdateCollectionProperties(collection.Value, addCollectionItemResult.Value.Collection);

                await _collectionsRepository.UpdateCollectionAsync(collectionId, addCollectionItemResult.Value.Collection.ToEntity()).ConfigureAwait(false);

                var collectionToItem = new CollectionToItem
                {
                    CollectionId = collectionId,
                    ItemId = itemId,
                    CreatedAt = addCollectionItemResult.Value.CreatedAt.ToString(CultureInfo.InvariantCulture)
                };
                await _collectionsRepository.AddCollectionItemAsync(collectionToItem).ConfigureAwait(false);

                // CreatedAt is taken from the stored string rather than from the service value, so
                // the cached date matches what a later load from the repository would produce.
                var collectionItem = new CollectionModelItem
                {
                    Item = item.Value,
                    CreatedAt = collectionToItem.CreatedAt.ParseAsUtcDateTime(CultureInfo.InvariantCulture)
                };

                collection.Value.Items.Add(collectionItem);

                return collectionItem;
            });
        }

        /// <summary>
        /// The endpoint is chosen from the caller's item's IsPersonal flag. Items.Remove is given
        /// the caller's instance, so the cached entry goes only if it compares equal to that
        /// object.
        /// </summary>
        public Task<TryResult> DeleteCollectionItemAsync(string token, int collectionId, CollectionModelItem collectionModelItem)
        {
            return ExecuteWithUpdateLockAsync(async () =>
            {
                var collection = GetCollectionInternal(collectionId);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                var deleteResult = collectionModelItem.Item.IsPersonal
                    ? await _collectionsService.DeletePersonalItemCollectionAsync(token, collectionId, collectionModelItem.Item.Id).ConfigureAwait(false)
                    : await _collectionsService.DeleteItemCollectionAsync(token, collectionId, collectionModelItem.Item.Id).ConfigureAwait(false);
                if (deleteResult.IsFaulted)
                    return deleteResult.ChangePayload();

                UpdateCollectionProperties(collection.Value, deleteResult.Value);

                await _collectionsRepository.UpdateCollectionAsync(collectionId, deleteResult.Value.ToEntity()).ConfigureAwait(false);
                await _collectionsRepository.DeleteCollectionItemAsync(collectionId, collectionModelItem.Item.Id).ConfigureAwait(false);

                collection.Value.Items.Remove(collectionModelItem);

                return TryResult.Success;
            });
        }

        /// <summary>
        /// Clears every item link for the collection on the service, then in the repository, then
        /// empties the cached list. The collection itself stays cached.
        /// </summary>
        public Task<TryResult> DeleteCollectionAllItemsAsync(string token, int collectionId)
        {
            return ExecuteWithUpdateLockAsync(async () =>
            {
                var collection = GetCollectionInternal(collectionId);
                if (collection.IsFaulted)
                    return collection.ChangePayload();

                var deleteResult = await _collectionsService.DeleteAllItemsCollectionAsync(token, collectionId).ConfigureAwait(false);
                if (deleteResult.IsFaulted)
                    return deleteResult.ChangePayload();

                UpdateCollectionProperties(collection.Value, deleteResult.Value);

                await _collectionsRepository.UpdateCollectionAsync(collectionId, deleteResult.Value.ToEntity()).ConfigureAwait(false);
                await _collectionsRepository.DeleteCollectionItemsAsync(collectionId).ConfigureAwait(false);

                collection.Value.Items.Clear();

                return TryResult.Success;
            });
        }

        /// <summary>
        /// Finds the history collection by its fixed name, and returns success without any service
        /// call when none is cached. Otherwise it fetches that one collection and reconciles its
        /// properties and items through UpdateCollectionCacheInternalAsync. No other collection is
        /// added or removed.
        /// </summary>
        public Task<TryResult> UpdateHistoryCollectionAsync(string token)
        {
            return ExecuteWithUpdateLockAsync(async () =>
            {
                var historyCollection = _collections.Values.FirstOrDefault(collection => collection.Name == ConfigurationTokens.FixedCollectionNameHistory);
                if (historyCollection == null)
                    return TryResult.Success;
                
                var result = await _collectionsService.GetCollectionAsync(token, historyCollection.Id).ConfigureAwait(false);
                if (result.IsFaulted)
                    return result.ChangePayload();
                
                await UpdateCollectionCacheInternalAsync(historyCollection, result.Value).ConfigureAwait(false);
                return TryResult.Success;
            });
        }
    }
}
