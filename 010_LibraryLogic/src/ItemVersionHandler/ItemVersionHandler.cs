/*
 * Reacts to the end of each update-provider loading run by processing, in the background, items
 * whose Version differs from PreviousVersion. HookEvents subscribes to IsLoadingChanged, and each
 * event reporting that loading stopped starts UpdateItems. UpdateItems cancels the previous run's
 * token and starts a new run without awaiting it. For each changed item with a nonzero
 * PreviousVersion, its images are cleared and an ItemImagesClearedMessage is sent; a cached item
 * whose top category is named Scripts also has its cache cleared and is queued for download again.
 * PreviousVersion is then set to Version, and Dispose removes the subscription.
 */
#region Usings
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Library.Data.Providers.Items;
using Library.Infrastructure.Extensions;
using Library.Logic.DownloadQueue;
using Library.Logic.UpdateProviders;
using Library.Domain.Models;
#endregion

namespace Library.Logic.ItemVersionHandler
{
    public class ItemVersionHandler : IItemVersionHandler, IDisposable
    {
        #region Constants + Static Fields
        /// <summary>
        /// Compared case-insensitively with the English name of the last category reached through
        /// Parent links; only items under such a category get their cache cleared and are queued
        /// again.
        /// </summary>
        private const string UpdateItemCacheInTab = "Scripts";
        #endregion

        #region Private Fields
        private readonly IMessenger _messenger;
        private readonly IItemsProvider _itemsProvider;
        private readonly IDownloadTaskQueue _downloadTaskQueue;
        private readonly IUpdateProvidersService _updateProvidersService;

        private readonly object _isEventsHookedLock = new object();
        /// <summary>
        /// Read and written only under _isEventsHookedLock, so concurrent HookEvents calls add the
        /// handler at most once.
        /// </summary>
        private bool _isEventsHooked;

        private readonly object _updateTokenSourceLock = new object();
        /// <summary>
        /// Holds the source of the newest run; it is replaced under _updateTokenSourceLock each
        /// time a run starts.
        /// </summary>
        private CancellationTokenSource _updateTokenSource;
        #endregion

        #region Constructors
        /// <summary>
        ///     Creates an instance of <see cref="ItemVersionHandler" />.
        /// </summary>
        public ItemVersionHandler(
            IMessenger messenger,
            IItemsProvider itemsProvider,
            IDownloadTaskQueue downloadTaskQueue, IUpdateProvidersService updateProvidersService)
        {
            _messenger = messenger;
            _itemsProvider = itemsProvider;
            _downloadTaskQueue = downloadTaskQueue;
            _updateProvidersService = updateProvidersService;
        }
        #endregion

        #region Public Methods
        public void HookEvents()
        {
            lock (_isEventsHookedLock)
            {
                if (_isEventsHooked)
                {
                    return;
                }

                _isEventsHooked = true;

                _updateProvidersService.IsLoadingChanged += OnIsLoadingChanged;
            }
        }

        /// <summary>
        /// Only the change to not loading starts a run; the change to loading is ignored.
        /// </summary>
        private void OnIsLoadingChanged(object sender, IsLoadingEventArgs e)
        {
            if (e.IsLoading)
            {
                return;
            }

            UpdateItems();
        }

        private void UpdateItems()
        {
            CancellationTokenSource cancellationTokenSource;
            lock (_updateTokenSourceLock)
            {
                // The older run stops at its next token check, but an await it has already started
                // still finishes first.
                _updateTokenSource?.Cancel();
                _updateTokenSource = cancellationTokenSource = new CancellationTokenSource();
            }

            // The run is not awaited, so the event handler returns at once and a later event can
            // supersede the run.
            UpdateItemsAsync(cancellationTokenSource.Token).FireAndForgetSafeAsync();
        }

        private async Task UpdateItemsAsync(CancellationToken cancellationToken)
        {
            var items = await _itemsProvider
                .GetItemsAsync()
                .ConfigureAwait(false);

            // A failed item load ends the run quietly and leaves every PreviousVersion as it was.
            if (items.IsFaulted)
            {
                return;
            }

            cancellationToken.ThrowIfCancellationRequested();

            // ToArray fixes the set of changed items before the loop starts writing
            // PreviousVersion on them.
            var updatedItems = items.Value
                .Where(i => i.Version != i.PreviousVersion)
                .ToArray();

            foreach (var updatedItem in updatedItems)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // With PreviousVersion 0 the version is only recorded: 0 to 5 just stores 5, while
                // 4 to 5 first runs the clean-up.
                if (updatedItem.PreviousVersion != default(int))
                {
                    await ActionOnItemWithUpdatedVersionAsync(updatedItem).ConfigureAwait(false);
                }

                // Set only after the clean-up, so an exception or cancellation during the clean-up
                // leaves the item still marked as changed.
                updatedItem.PreviousVersion = updatedItem.Version;
            }
        }

        private async Task ActionOnItemWithUpdatedVersionAsync(ModelItem item)
        {
            await _itemsProvider
                .ClearItemImagesAsync(item)
                .ConfigureAwait(false);

            _messenger.Send(new ItemImagesClearedMessage(item));

            // The chain built from the item's category through Parent links ends at the top
            // category, and only that category's EnglishName is checked.
            if (item.State == ItemState.Cached 
                && item.Category
                    .Flatten(category => category.Parent)
                    .Last()
                    .EnglishName
                    .IsEqualsIgnoreCase(UpdateItemCacheInTab))
            {
                await _itemsProvider
                    .ClearItemCacheAsync(item)
                    .ConfigureAwait(false);

                // Queued only after its cache has been cleared.
                await _downloadTaskQueue
                    .AddTaskAsync(item, false)
                    .ConfigureAwait(false);
            }
        }
        #endregion

        #region Implementation of IDisposable
        public void Dispose()
        {
            // _isEventsHooked stays true, so HookEvents will not add the handler again on this
            // instance.
            _updateProvidersService.IsLoadingChanged -= OnIsLoadingChanged;
        }
        #endregion
    }
}
