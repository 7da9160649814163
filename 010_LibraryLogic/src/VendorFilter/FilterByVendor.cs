/*
 * Builds the vendor marks from one of two sources, chosen by the IsShowAllVendors setting. One
 * source is the full vendor list; the other is a lookup of the ids in _savedVendorIds. Those ids
 * are gathered from items that come from categories, from a collection or from the caller, and
 * each gathering replaces the ids and rebuilds the marks. The show mode and the sort order live in
 * registry settings and are changed only through the Show and ChangeSort methods, each of which
 * ends in a refresh. Selection and delayed deselection are passed straight to the base filter.
 */
namespace Library.Logic.VendorFilter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Library.Data.Providers.Collections;
    using Library.Data.Providers.Items;
    using Library.Data.Providers.Vendors;
    using Library.Domain.Models;
    using Library.Infrastructure;
    using Library.Logic.Comparers.Vendors;
    using Library.Logic.Filters.Impl;
    using Library.Logic.RegistrySettingsProvider;
    using Library.Logic.VendorFilter.Models;

    /// <summary>
    /// Vendor filter: the marks are either every vendor or the vendors of the items last shown
    /// (the saved ones), sorted as the registry says; the filter is applied while any is selected.
    /// </summary>
    public class FilterByVendor : MarksFilterBase<MarkVendor, VendorItem>, IFilterByVendor
    {
        private readonly IItemsProvider _itemsProvider;
        private readonly IVendorsProvider _vendorsProvider;
        private readonly ICollectionsProvider _collectionsProvider;
        private readonly IRegistrySettingsProvider _registrySettingsProvider;

        /// <summary>
        /// Starts empty, so saved mode asks for vendors with no ids until a RefreshVendorsBy method
        /// has run; it is replaced on each gathering, never added to.
        /// </summary>
        private IReadOnlyCollection<int> _savedVendorIds = Array.Empty<int>();

        /// <summary>
        /// The base receives a factory that wraps each VendorItem in a MarkVendor.
        /// </summary>
        public FilterByVendor(
            IItemsProvider itemsProvider,
            IVendorsProvider vendorsProvider,
            ICollectionsProvider collectionsProvider,
            IRegistrySettingsProvider registrySettingsProvider)
            : base(vendor => new MarkVendor(vendor))
        {
            _itemsProvider = itemsProvider;
            _vendorsProvider = vendorsProvider;
            _collectionsProvider = collectionsProvider;
            _registrySettingsProvider = registrySettingsProvider;
        }

        public event EventHandler SortVendorTypeChanged;

        public event EventHandler IsShowAllVendorsChanged;

        /// <summary>
        /// Forwards subscriptions to the base MarksChanged event, so this event and MarksChanged
        /// have the same handlers.
        /// </summary>
        public event EventHandler MarkVendorCollectionChanged
        {
            add => MarksChanged += value;
            remove => MarksChanged -= value;
        }

        /// <summary>
        /// Read from settings on every access rather than cached here, as is SortVendorType below.
        /// </summary>
        public bool IsShowAllVendors => _registrySettingsProvider.IsShowAllVendors;

        public SortVendorType SortVendorType => _registrySettingsProvider.SortVendorType;

        public IReadOnlyCollection<MarkVendor> MarkVendorCollection => Marks;

        public Task<IReadOnlyCollection<VendorItem>> GetSelectedVendorsAsync() => Task.FromResult(GetSelectedValues());

        public void DeselectAllVendors() => DeselectAll();

        public void StartDeselectAllVendorsWithDelay() => StartDeselectWithDelay();

        public void CancelDeselectAllVendorsWithDelay() => CancelDeselectWithDelay();

        public async Task RefreshVendorMarksAsync(CancellationToken token = default)
        {
            // The provider calls take no token, so cancellation is checked only after loading; a
            // cancelled refresh throws OperationCanceledException before SetMarks and leaves the
            // current marks in place.
            var vendorsResult = IsShowAllVendors
                ? await _vendorsProvider.GetItemsAsync().ConfigureAwait(false)
                : await _vendorsProvider.GetItemsByIdsAsync(_savedVendorIds).ConfigureAwait(false);
            token.ThrowIfCancellationRequested();
            var vendors = vendorsResult.GetValueOrThrow();
            // A new comparer is built each time from the current sort type and UI culture, so a
            // change to either shows up on the next refresh.
            SetMarks(vendors.OrderBy(vendor => vendor, new VendorItemComparer(SortVendorType, CultureInfo.CurrentUICulture)));
        }

        public Task ShowAllVendorMarksAsync(CancellationToken token = default) => SetShowAllVendorsAsync(true, token);

        public Task ShowSavedVendorMarksAsync(CancellationToken token = default) => SetShowAllVendorsAsync(false, token);

        public Task ChangeSortVendorsTypeAsync(SortVendorType sortVendorType, CancellationToken token = default)
        {
            // The settings write and the event happen only on a real change, but the refresh runs
            // either way; event handlers run before the marks are rebuilt.
            if (SortVendorType != sortVendorType)
            {
                _registrySettingsProvider.SortVendorType = sortVendorType;
                SortVendorTypeChanged?.Invoke(this, EventArgs.Empty);
            }

            return RefreshVendorMarksAsync(token);
        }

        public async Task RefreshVendorsByCategoryIdsAsync(IEnumerable<int> categoryIds, CancellationToken token = default)
        {
            var itemsResult = await _itemsProvider.GetItemsAsync(categoryIds).ConfigureAwait(false);
            await RefreshVendorsByItemsAsync(itemsResult.GetValueOrThrow(), token).ConfigureAwait(false);
        }

        public Task RefreshVendorsByCategoryAndItemIdsAsync(IEnumerable<int> categoryIds, IEnumerable<ModelItem> items, CancellationToken token = default)
        {
            return RefreshVendorsByItemsAsync(items, token);
        }

        public async Task RefreshVendorsByCollectionIdAsync(int collectionId, CancellationToken token = default)
        {
            var collectionResult = await _collectionsProvider.GetCollectionAsync(collectionId).ConfigureAwait(false);
            // Each collection entry wraps an item, and only the inner ModelItem is passed on.
            await RefreshVendorsByItemsAsync(collectionResult.GetValueOrThrow().Items.Select(item => item.Item), token).ConfigureAwait(false);
        }

        private Task RefreshVendorsByItemsAsync(IEnumerable<ModelItem> items, CancellationToken token)
        {
            // Items without a vendor are skipped and duplicates merged: vendors 5, 5, 7 and null
            // give [5, 7]. ToArray takes a snapshot, so the lazy query is not rerun on later
            // refreshes.
            _savedVendorIds = items.Where(item => item.Vendor != null).Select(item => item.Vendor.Id).Distinct().ToArray();
            return RefreshVendorMarksAsync(token);
        }

        private Task SetShowAllVendorsAsync(bool isShowAllVendors, CancellationToken token)
        {
            // Same pattern as ChangeSortVendorsTypeAsync: the event fires only on a change, and
            // the refresh always runs.
            if (IsShowAllVendors != isShowAllVendors)
            {
                _registrySettingsProvider.IsShowAllVendors = isShowAllVendors;
                IsShowAllVendorsChanged?.Invoke(this, EventArgs.Empty);
            }

            return RefreshVendorMarksAsync(token);
        }
    }
}
