/*
 * Keeps the local caches of vendors, categories, items, personal items and collections in step
 * with the remote services, and reports a loading flag and step-based progress while doing so. The
 * public update methods share one async lock, so only one load runs at a time. Each of them opens
 * with SetLoading(true), then sets a step budget with SetMaxStep, and the UpdateAsync wrapper and
 * part fetches add to LoadingStep as work completes. Every exit path schedules or performs
 * SetLoading(false). UpdateAllAsync also stores the last update time, email and group list in
 * registry settings. IsNeedUpdateItemsAsync compares against those stored values on the next run
 * to decide whether items must be downloaded again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Data.Database;
using Library.Data.Providers.Categories;
using Library.Data.Providers.Collections;
using Library.Data.Providers.Items;
using Library.Data.Providers.UserGroups;
using Library.Data.Providers.Vendors;
using Library.Domain.DTO;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Logic.RegistrySettingsProvider;
using Library.Services.Categories;
using Library.Services.Collections;
using Library.Services.Items;
using Library.Services.PersonalItems;
using Library.Services.Vendors;
using Nito.AsyncEx;

namespace Library.Logic.UpdateProviders
{
    public partial class UpdateProvidersService : IUpdateProvidersService
    {
        /// <summary>
        /// The pause before loading is cleared. A call that starts within this window cancels the
        /// pending clear, so the loading flag does not drop between back-to-back loads.
        /// </summary>
        private const int LoadingSetDelayInMilliseconds = 100;
        /// <summary>
        /// Each UpdateAsync call adds this value twice, once before and once after the cache write,
        /// so one cache update is worth 10 steps.
        /// </summary>
        private const int IncrementStepOnUpdate = 5;
        /// <summary>
        /// Each downloaded item part adds this many steps. For example, 3 parts add 12.
        /// </summary>
        private const int IncrementStepOnGetItemsPart = 4;
        /// <summary>
        /// During local file checks, one step is counted per this many items. 2500 items are
        /// budgeted as ceil(2500 / 1000) = 3 steps.
        /// </summary>
        private const int CheckItemLocalFilesInOneStep = 1000;

        private readonly IDatabase _database;
        private readonly IItemsService _itemsService;
        private readonly IItemsProvider _itemsProvider;
        private readonly IVendorsService _vendorsService;
        private readonly IVendorsProvider _vendorsProvider;
        private readonly ICategoriesService _categoriesService;
        private readonly ICategoriesProvider _categoriesProvider;
        private readonly ICollectionsService _collectionsService;
        private readonly IUserGroupsProvider _userGroupsProvider;
        private readonly ICollectionsProvider _collectionsProvider;
        private readonly IPersonalItemsService _personalItemsService;
        private readonly IRegistrySettingsProvider _registrySettingsProvider;
        /// <summary>
        /// Serialises UpdateAllAsync, UpdateOwnedItemsAsync, UpdatePersonalItemsAsync and
        /// UpdateCollectionsAsync. DeleteItemAsync and InitializeAllAsync do not take it.
        /// </summary>
        private readonly AsyncLock _loadingLock = new AsyncLock();
        /// <summary>
        /// Set means idle and unset means loading. A new AsyncManualResetEvent starts unset, so
        /// IsLoading is true and WaitLoadingAsync blocks until the first load clears it.
        /// </summary>
        private readonly AsyncManualResetEvent _loading = new AsyncManualResetEvent();
        private readonly object _stepLock = new object();
        /// <summary>
        /// Controls the delayed SetLoading(false) scheduled in the finally blocks. The next load
        /// cancels it before starting, so a stale clear cannot fire in the middle of a new load.
        /// </summary>
        private CancellationTokenSource _loadingSetTokenSource;

        public bool IsLoading => !_loading.IsSet;
        public int? LoadingStep { get; private set; }
        public int? LoadingMaxStep { get; private set; }
        /// <summary>
        /// Becomes true only after an update method reaches its success path. UpdateAllAsync uses
        /// it to skip the file check once a load has completed in this instance.
        /// </summary>
        public bool IsAnyLoadingEnded { get; private set; }
        /// <summary>
        /// Set by every SetLoading call, whether it starts or ends a load.
        /// </summary>
        public bool IsAnyLoadingStarted { get; private set; }

        public event EventHandler<IsLoadingEventArgs> IsLoadingChanged;
        public event EventHandler<IsLoadingStepEventArgs> IsLoadingStepChanged;

        public UpdateProvidersService(
            IDatabase database,
            IItemsService itemsService,
            IItemsProvider itemsProvider,
            IVendorsService vendorsService,
            IVendorsProvider vendorsProvider,
            ICategoriesService categoriesService,
            ICategoriesProvider categoriesProvider,
            ICollectionsService collectionsService,
            IUserGroupsProvider userGroupsProvider,
            ICollectionsProvider collectionsProvider,
            IPersonalItemsService personalItemsService,
            IRegistrySettingsProvider registrySettingsProvider)
        {
            _database = database;
            _itemsService = itemsService;
            _itemsProvider = itemsProvider;
            _vendorsService = vendorsService;
            _vendorsProvider = vendorsProvider;
            _categoriesService = categoriesService;
            _categoriesProvider = categoriesProvider;
            _collectionsService = collectionsService;
            _userGroupsProvider = userGroupsProvider;
            _collectionsProvider = collectionsProvider;
            _personalItemsService = personalItemsService;
            _registrySettingsProvider = registrySettingsProvider;
        }

        /// <summary>
        /// The returned task completes when no load is running. A later load resets the event, and
        /// only callers that await after that point wait again.
        /// </summary>
        public Task WaitLoadingAsync()
        {
            return _loading.WaitAsync();
        }

        /// <summary>
        /// Awaits the four cache initialisations one after another. A failure does not stop the
        /// later ones, because the results are only combined once all four have finished.
        /// </summary>
        public async Task<TryResult> InitializeAllAsync()
        {
            var initializeVendorsResult = await _vendorsProvider
                .InitializeCacheAsync()
                .ConfigureAwait(false);
            var initializeCategoriesResult = await _categoriesProvider
                .InitializeCacheAsync()
                .ConfigureAwait(false);
            var initializeItemsResult = await _itemsProvider
                .InitializeCacheAsync()
                .ConfigureAwait(false);
            var initializeCollectionsResult = await _collectionsProvider
                .InitializeCacheAsync()
                .ConfigureAwait(false);

            var result = new[] { initializeVendorsResult, initializeCategoriesResult, initializeItemsResult, initializeCollectionsResult }
                .GetFirstFailedOrSuccess();

            return result;
        }

        /// <summary>
        /// Cancellation requested before the call, or while waiting for the lock, surfaces as an
        /// exception. Once inside the try block, any exception, cancellation included, is returned
        /// as a failed result instead.
        /// </summary>
        public async Task<TryResult> UpdateAllAsync(string email, string token, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            using (await _loadingLock.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                // Stops the delayed loading clear left by an earlier call, then makes a fresh
                // source for this call's own finally block.
                _loadingSetTokenSource?.Cancel();
                _loadingSetTokenSource = new CancellationTokenSource();

                try
                {
                    // The remote fetches below start together, before anything is awaited. Info
                    // and groups are needed first to decide whether items must be reloaded.
                    SetLoading(true);

                    /* Получаем инфо, группы пользователя и проверяем, нужно ли обновлять предметы */

                    var getInfoTask = _itemsService
                                          .GetInfoAsync(token, default, cancellationToken);

                    // When IsSignificant is false for the token, groups, personal items and
                    // collections are never requested. Each is replaced by a successful empty
                    // result, so the later code needs no special case.
                    var getGroupsTask = token.IsSignificant()
                        ? _userGroupsProvider
                            .GetGroupsAsync(token, cancellationToken)
                        : Task.FromResult(Array.Empty<UserGroup>().ToTryResult<IReadOnlyCollection<UserGroup>>());

                    var getVendorsTask = _vendorsService
                                             .GetAsync(token, cancellationToken);

                    var getCategoriesTask = _categoriesService
                                                .GetAsync(token, default, null, cancellationToken);

                    var getPersonalItemsTask = token.IsSignificant()
                        ? _personalItemsService
                            .GetAsync(token, cancellationToken)
                        : Task.FromResult(Array.Empty<PersonalItemDto>().ToTryResult<IReadOnlyCollection<PersonalItemDto>>());

                    // A failed info or groups fetch returns at once. The tasks already started are
                    // left running and their results are ignored.
                    var info = await getInfoTask.ConfigureAwait(false);
                    if (info.IsFaulted)
                        return info.ChangePayload();

                    var groups = await getGroupsTask.ConfigureAwait(false);
                    if (groups.IsFaulted)
                        return groups.ChangePayload();

                    // Sorting before joining makes the string independent of server order. Groups
                    // 7 and 3 both give "3,7", which is what gets compared with the stored
                    // LastUserGroups.
                    var joinedGroups = string.Join(",", groups.Value
                        .OrderBy(g => g.Id)
                        .Select(g => g.Id));

                    var isNeedUpdateItems = await IsNeedUpdateItemsAsync(email, info.Value, joinedGroups)
                        .ConfigureAwait(false);
                    if (isNeedUpdateItems.IsFaulted)
                        return isNeedUpdateItems.ChangePayload();

                    // The budget must match the increments that actually happen. Example: items
                    // needed, 3 parts, recreated database on a first load, 2500 items gives 3*4 +
                    // 2*5 + 4*10 + ceil(2500/1000) = 12 + 10 + 40 + 3 = 65. With no item update
                    // the total is 40.
                    var maxStep = (isNeedUpdateItems.Value ? info.Value.PartsCount : 0) * IncrementStepOnGetItemsPart /* Получение пачек предметов */
                                  + (isNeedUpdateItems.Value ? 2 : 0) * IncrementStepOnUpdate /* Обновление предметов в кэше */
                                  + IncrementStepOnUpdate * 2 /* Обновление поставщиков в кэше */
                                  + IncrementStepOnUpdate * 2 /* Обновление категорий в кэше */
                                  + IncrementStepOnUpdate * 2 /* Обновление персональных предметов в кэше */
                                  + IncrementStepOnUpdate * 2 /* Обновление коллекций в кэше */
                                  + (int)Math.Ceiling((isNeedUpdateItems.Value && _database.IsDataBaseRecreated && !IsAnyLoadingEnded ? info.Value.TotalCount : 0) / (double) CheckItemLocalFilesInOneStep) /* Проверка файлов для предметов */;
                    SetMaxStep(maxStep);

                    // Collections are requested only after the step budget is in place, unlike the
                    // other fetches started above.
                    var getCollectionsTask = token.IsSignificant()
                        ? _collectionsService
                            .GetCollectionsAsync(token, cancellationToken)
                        : Task.FromResult(Array.Empty<CollectionDto>().ToTryResult<IReadOnlyCollection<CollectionDto>>());

                    // Fetch failures for vendors or categories end the method immediately. From
                    // this point on, cache update failures are collected in results and checked
                    // only at the end.
                    await Task.WhenAll(getVendorsTask, getCategoriesTask).ConfigureAwait(false);

                    if (getVendorsTask.Result.IsFaulted)
                        return getVendorsTask.Result.ChangePayload();
                    if (getCategoriesTask.Result.IsFaulted)
                        return getCategoriesTask.Result.ChangePayload();

                    var results = new List<TryResult>();

                    // Vendors and categories are written into their caches concurrently, each
                    // through UpdateAsync.
                    results.AddRange(await Task
                        .WhenAll(
                            UpdateVendorsAsync(getVendorsTask.Result.Value, cancellationToken),
                            UpdateCategoriesAsync(getCategoriesTask.Result.Value, cancellationToken))
                        .ConfigureAwait(false));

                    if (isNeedUpdateItems.Value)
                    {
                        // Blocks on .Result until every part task finishes. Any faulted part stops
                        // the method before the combined item list is written to the full cache.
                        var getUpdateItemsTask = GetUpdateItemsTaskAsync(info.Value.PartsCount, default, token, cancellationToken);
                        var getFirstFailedResult = getUpdateItemsTask.Result.GetFirstFailedOrSuccess();
                        if (getFirstFailedResult.IsFaulted)
                            return getFirstFailedResult.ChangePayload();
                        results.Add(await UpdateItemsAsync(getUpdateItemsTask.Result.SelectMany(itemsResult => itemsResult.Value), false, cancellationToken).ConfigureAwait(false));
                        // Local files are checked only on the first completed load after the
                        // database was recreated, which is the same condition used for the
                        // file-check steps in maxStep.
                        if (_database.IsDataBaseRecreated && !IsAnyLoadingEnded)
                        {
                            var getItemsResult = await _itemsProvider.GetItemsAsync().ConfigureAwait(false);
                            if (getItemsResult.IsFaulted)
                                return getItemsResult.ChangePayload();
                            var index = 0;
                            foreach (var item in getItemsResult.Value)
                            {
                                await _itemsProvider.CheckItemLocalFilesAsync(item, false).ConfigureAwait(false);
                                // The step is added when index is 0, 1000, 2000 and so on. 2500
                                // items give 3 increments, matching ceil(2500 / 1000) in the
                                // budget.
                                if (index++ % CheckItemLocalFilesInOneStep == 0)
                                    IncrementStep(1);
                            }
                        }
                    }

                    // Personal items are waited for only now, so their fetch overlaps the vendor,
                    // category and item work above.
                    await Task.WhenAll(getPersonalItemsTask).ConfigureAwait(false);

                    if (getPersonalItemsTask.Result.IsFaulted)
                        return getPersonalItemsTask.Result.ChangePayload();

                    results.Add(await UpdatePersonalItemsAsync(getPersonalItemsTask.Result.Value, cancellationToken).ConfigureAwait(false));

                    var getCollectionResult = await getCollectionsTask.ConfigureAwait(false);
                    if (getCollectionResult.IsFaulted)
                        return getCollectionResult.ChangePayload();

                    results.Add(await UpdateCollectionsAsync(getCollectionResult.Value, cancellationToken).ConfigureAwait(false));

                    // A failed cache update returns before the registry values are written. The
                    // next IsNeedUpdateItemsAsync call therefore still compares against the last
                    // fully successful run.
                    var result = results.GetFirstFailedOrSuccess();

                    if (result.IsFaulted)
                        return result;

                    // These three values are what IsNeedUpdateItemsAsync checks next time to
                    // decide whether items can be skipped.
                    _registrySettingsProvider.LastItemsUpdate = info.Value.LastUpdateAt;
                    _registrySettingsProvider.LastUserEmail = email;
                    _registrySettingsProvider.LastUserGroups = joinedGroups;

                    IsAnyLoadingEnded = true;

                    return TryResult.Success;
                }
                catch (Exception exception)
                {
                    return exception.ToFailedTryResult();
                }
                finally
                {
                    // Runs on every exit, including early returns and caught exceptions. Loading
                    // is cleared after the delay unless another load cancels this token first, in
                    // which case the continuation is skipped.
                    var closeToken = _loadingSetTokenSource.Token;

                    Task
                        .Delay(LoadingSetDelayInMilliseconds, closeToken)
                        .ContinueWith(_ => SetLoading(false), closeToken)
                        .FireAndForgetSafeAsync();
                }
            }
        }

        /// <summary>
        /// Refreshes vendors, categories and the owned items only. Items go through the partial
        /// cache update, and the registry settings are not touched.
        /// </summary>
        public async Task<TryResult> UpdateOwnedItemsAsync(string token, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            using (await _loadingLock.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                _loadingSetTokenSource?.Cancel();
                _loadingSetTokenSource = new CancellationTokenSource();

                try
                {
                    SetLoading(true);

                    // Three UpdateAsync calls at 10 steps each give 30: vendors, categories and
                    // owned items.
                    SetMaxStep(IncrementStepOnUpdate * 6);

                    var getVendorsTask = _vendorsService
                        .GetAsync(token, cancellationToken);

                    var getCategoriesTask = _categoriesService
                        .GetAsync(token, default, null, cancellationToken);

                    // The owned items fetch starts alongside vendors and categories but is awaited
                    // after their caches are written.
                    var getItemsTask = _itemsService
                        .GetOwnedAsync(token, default, cancellationToken);

                    await Task.WhenAll(getVendorsTask, getCategoriesTask).ConfigureAwait(false);

                    if (getVendorsTask.Result.IsFaulted)
                        return getVendorsTask.Result.ChangePayload();
                    if (getCategoriesTask.Result.IsFaulted)
                        return getCategoriesTask.Result.ChangePayload();

                    var results = new List<TryResult>();

                    results.AddRange(await Task
                        .WhenAll(
                            UpdateVendorsAsync(getVendorsTask.Result.Value, cancellationToken),
                            UpdateCategoriesAsync(getCategoriesTask.Result.Value, cancellationToken))
                        .ConfigureAwait(false));

                    var getItemsResult = await getItemsTask.ConfigureAwait(false);
                    if (getItemsResult.IsFaulted)
                        return getItemsResult.ChangePayload();

                    results.Add(await UpdateItemsAsync(getItemsResult.Value, true, cancellationToken).ConfigureAwait(false));

                    var result = results.GetFirstFailedOrSuccess();

                    if (result.IsFaulted)
                        return result;

                    IsAnyLoadingEnded = true;

                    return TryResult.Success;
                }
                catch (Exception exception)
                {
                    return exception.ToFailedTryResult();
                }
                finally
                {
                    var closeToken = _loadingSetTokenSource.Token;

                    Task
                        .Delay(LoadingSetDelayInMilliseconds, closeToken)
                        .ContinueWith(_ => SetLoading(false), closeToken)
                        .FireAndForgetSafeAsync();
                }
            }
        }

        /// <summary>
        /// Same flow as UpdateOwnedItemsAsync, except the third source is personal items. The
        /// personal service is called here whatever IsSignificant reports for the token.
        /// </summary>
        public async Task<TryResult> UpdatePersonalItemsAsync(string token, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            using (await _loadingLock.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                _loadingSetTokenSource?.Cancel();
                _loadingSetTokenSource = new CancellationTokenSource();

                try
                {
                    SetLoading(true);

                    // Vendors, categories and personal items each cost 10 steps, giving 30.
                    SetMaxStep(IncrementStepOnUpdate * 6);

                    var getVendorsTask = _vendorsService
                        .GetAsync(token, cancellationToken);

                    var getCategoriesTask = _categoriesService
                        .GetAsync(token, default, null, cancellationToken);

                    var getPersonalItemsTask = _personalItemsService
                        .GetAsync(token, cancellationToken);

                    await Task.WhenAll(getVendorsTask, getCategoriesTask).ConfigureAwait(false);

                    if (getVendorsTask.Result.IsFaulted)
                        return getVendorsTask.Result.ChangePayload();
                    if (getCategoriesTask.Result.IsFaulted)
                        return getCategoriesTask.Result.ChangePayload();

                    var results = new List<TryResult>();

                    results.AddRange(await Task
                        .WhenAll(
                            UpdateVendorsAsync(getVendorsTask.Result.Value, cancellationToken),
                            UpdateCategoriesAsync(getCategoriesTask.Result.Value, cancellationToken))
                        .ConfigureAwait(false));

                    var getPersonalItemsResult = await getPersonalItemsTask.ConfigureAwait(false);
                    if (getPersonalItemsResult.IsFaulted)
                        return getPersonalItemsResult.ChangePayload();

                    results.Add(await UpdatePersonalItemsAsync(getPersonalItemsResult.Value, cancellationToken).ConfigureAwait(false));

                    var result = results.GetFirstFailedOrSuccess();

                    if (result.IsFaulted)
                        return result;

                    IsAnyLoadingEnded = true;

                    return TryResult.Success;
                }
                catch (Exception exception)
                {
                    return exception.ToFailedTryResult();
                }
                finally
                {
                    var closeToken = _loadingSetTokenSource.Token;

                    Task
                        .Delay(LoadingSetDelayInMilliseconds, closeToken)
                        .ContinueWith(_ => SetLoading(false), closeToken)
                        .FireAndForgetSafeAsync();
                }
            }
        }

        /// <summary>
        /// Clears both step values to null, so progress is unknown until SetMaxStep runs. The event
        /// is raised only after the flag and properties are updated.
        /// </summary>
        private void SetLoading(bool isLoading)
        {
            if (isLoading)
                _loading.Reset();
            else
                _loading.Set();
            LoadingStep = default;
            LoadingMaxStep = default;
            IsAnyLoadingStarted = true;
            IsLoadingChanged?.Invoke(this, new IsLoadingEventArgs(isLoading));
        }

        private void SetMaxStep(int loadingMaxStep)
        {
            // Starting from 0 rather than null lets later IncrementStep additions produce numbers.
            LoadingStep = 0;
            LoadingMaxStep = loadingMaxStep;
            IsLoadingStepChanged?.Invoke(this, new IsLoadingStepEventArgs(LoadingStep, LoadingMaxStep));
        }

        /// <summary>
        /// The lock also keeps each event's step values consistent with the addition that raised
        /// it.
        /// </summary>
        private void IncrementStep(int value)
        {
            // When no max step has been set, LoadingStep is null and stays null after the
            // addition. Parallel fetches and updates increment one at a time.
            lock (_stepLock)
            {
                LoadingStep += value;
                IsLoadingStepChanged?.Invoke(this, new IsLoadingStepEventArgs(LoadingStep, LoadingMaxStep));
            }
        }

        /// <summary>
        /// Any one of the four checks is enough to force a reload. A null stored email or group
        /// list makes the null-conditional comparison non-true, which also returns true.
        /// </summary>
        private async Task<TryResult<bool>> IsNeedUpdateItemsAsync(string email, InfoDto info, string joinedGroups)
        {
            if (!_registrySettingsProvider.LastItemsUpdate.EqualsWithoutMillisecond(info.LastUpdateAt))
                return true;
            if (_registrySettingsProvider.LastUserEmail?.Equals(email, StringComparison.OrdinalIgnoreCase) != true)
                return true;
            if (_registrySettingsProvider.LastUserGroups?.Equals(joinedGroups, StringComparison.OrdinalIgnoreCase) != true)
                return true;

            // With all stored values matching, the cached item count must still equal the server's
            // TotalCount. A read failure from the cache is returned as a failure.
            var getItemsResult = await _itemsProvider.GetItemsAsync().ConfigureAwait(false);
            if (getItemsResult.IsFaulted)
                return getItemsResult.ChangePayload();
            return getItemsResult.Value.Count != info.TotalCount;
        }

        /// <summary>
        /// Requests pages 0 to itemParts - 1. Once one page faults, pages that have not started
        /// return a successful null payload without calling the service and without adding steps.
        /// </summary>
        private Task<TryResult<IReadOnlyCollection<ItemDto>>[]> GetUpdateItemsTaskAsync(int itemParts, int? categoryId, string token, CancellationToken cancellationToken)
        {
            var isBreak = false;
            return Enumerable.Range(0, itemParts)
                .WaitAllByPartsAsync(GetItems, ThreadLoading.High, cancellationToken);

            async Task<TryResult<IReadOnlyCollection<ItemDto>>> GetItems(int page)
            {
                if (isBreak)
                    return ((IReadOnlyCollection<ItemDto>)null).ToTryResult();
                var result = await _itemsService
                    .GetPartAsync(page, token, categoryId, cancellationToken)
                    .ConfigureAwait(false);
                if (result.IsFaulted)
                    isBreak = true;
                // Cancellation is checked after the fetch. A cancelled run throws before the step
                // increment, and the exception reaches the caller's catch block.
                cancellationToken.ThrowIfCancellationRequested();
                IncrementStep(IncrementStepOnGetItemsPart);
                return result;
            }
        }

        /// <summary>
        /// Refreshes collections alone, under the same lock as the other loads.
        /// </summary>
        public async Task<TryResult> UpdateCollectionsAsync(string token, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            using (await _loadingLock.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                // Only cancels a pending delayed clear from an earlier call. No new source is
                // created here, and this method clears loading directly in its finally block.
                _loadingSetTokenSource?.Cancel();

                try
                {
                    SetLoading(true);

                    // Matches the two IncrementStep calls in UpdateAsync for a single collections
                    // update, each adding its step size.
                    SetMaxStep(IncrementStepOnUpdate * 2);

                    var getCollectionsResult = await _collectionsService
                        .GetCollectionsAsync(token, cancellationToken)
                        .ConfigureAwait(false);
                    if (getCollectionsResult.IsFaulted)
                        return getCollectionsResult.ChangePayload();

                    // The returned result is that of the cache write, passed through UpdateAsync.
                    return await UpdateCollectionsAsync(getCollectionsResult.Value, cancellationToken)
                        .ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    return exception.ToFailedTryResult();
                }
                finally
                {
                    // Unlike the other update methods, loading is cleared immediately.
                    SetLoading(false);
                }
            }
        }

        /// <summary>
        /// Removes an item remotely first, then from the local caches. Any failed step returns
        /// immediately, so later caches keep the item. This method does not use the loading lock or
        /// report progress.
        /// </summary>
        public async Task<TryResult> DeleteItemAsync(ModelItem item, string token, CancellationToken cancellationToken = default)
        {
            var deleteItemRemotelyResult = item.IsPersonal
                ? await _personalItemsService
                    .DeleteItemAsync(item.Id, token, cancellationToken)
                    .ConfigureAwait(false)
                : await _itemsService
                    .DeleteItemAsync(item.Id, token, cancellationToken)
                    .ConfigureAwait(false);

            if (deleteItemRemotelyResult.IsFaulted)
                return deleteItemRemotelyResult.ChangePayload();

            // Only non-personal items are removed from the collections cache.
            if (!item.IsPersonal)
            {
                var deletePartialCacheResult = await _collectionsProvider
                                                       .DeletePartialCacheAsync(item.Id)
                                                       .ConfigureAwait(false);

                if (deletePartialCacheResult.IsFaulted)
                    return deletePartialCacheResult.ChangePayload();
            }

            // Awaited without inspecting a result, unlike the two partial cache deletions around
            // it.
            await _itemsProvider
                .ClearItemCacheAsync(
                    item).ConfigureAwait(false);

            var deleteItemCacheResult = await _itemsProvider
                .DeletePartialCacheAsync(item.Id)
                .ConfigureAwait(false);

            if (deleteItemCacheResult.IsFaulted)
                return deleteItemCacheResult.ChangePayload();

            return TryResult.Success;
        }

        /// <summary>
        /// The flag picks the write method: UpdateOwnedItemsAsync passes true for
        /// UpdatePartialCacheAsync, and UpdateAllAsync passes false for UpdateCacheAsync.
        /// </summary>
        private Task<TryResult> UpdateItemsAsync(IEnumerable<ItemDto> items, bool isPartialUpdate, CancellationToken cancellationToken)
        {
            return UpdateAsync(items, values => isPartialUpdate
                    ? _itemsProvider.UpdatePartialCacheAsync(values)
                    : _itemsProvider.UpdateCacheAsync(values),
                cancellationToken);
        }

        /// <summary>
        /// Adds IncrementStepOnUpdate before and after the write, 10 steps in total per call.
        /// Cancellation is checked only before the write. If the write throws, the second increment
        /// is skipped and the exception goes to the calling method's catch block.
        /// </summary>
        private async Task<TryResult> UpdateAsync<TValue>(
            IEnumerable<TValue> values,
            Func<IEnumerable<TValue>, Task<TryResult>> updateValues,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            IncrementStep(IncrementStepOnUpdate);
            var updateResult = await updateValues.Invoke(values).ConfigureAwait(false);
            IncrementStep(IncrementStepOnUpdate);
            return updateResult;
        }

        private Task<TryResult> UpdateVendorsAsync(IReadOnlyCollection<VendorDto> vendors, CancellationToken cancellationToken)
        {
            return UpdateAsync(vendors, _vendorsProvider.UpdateCacheAsync, cancellationToken);
        }

        private Task<TryResult> UpdateCategoriesAsync(IReadOnlyCollection<CategoryDto> categories, CancellationToken cancellationToken)
        {
            return UpdateAsync(categories, _categoriesProvider.UpdateCacheAsync, cancellationToken);
        }

        private Task<TryResult> UpdatePersonalItemsAsync(IReadOnlyCollection<PersonalItemDto> personalItems, CancellationToken cancellationToken)
        {
            return UpdateAsync(personalItems, _itemsProvider.UpdatePersonalCacheAsync, cancellationToken);
        }

        private Task<TryResult> UpdateCollectionsAsync(IReadOnlyCollection<CollectionDto> collections, CancellationToken cancellationToken)
        {
            return UpdateAsync(collections, _collectionsProvider.UpdateCacheAsync, cancellationToken);
        }
    }
}
