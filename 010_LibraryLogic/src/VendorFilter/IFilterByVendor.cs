/*
 * Declares the contract for filtering by vendor. The marked vendors, sort type and show-all flag
 * each pair with a change event, and async calls rebuild the vendors from category ids, from
 * categories plus items, or from one collection id.
 */
namespace Library.Logic.VendorFilter
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Library.Domain.Models;
    using Library.Logic.Comparers.Vendors;
    using Library.Logic.VendorFilter.Models;

    public interface IFilterByVendor
    {
        event EventHandler FilterChanged;

        event EventHandler SortVendorTypeChanged;

        event EventHandler IsShowAllVendorsChanged;

        event EventHandler MarkVendorCollectionChanged;

        bool IsShowAllVendors { get; }

        SortVendorType SortVendorType { get; }

        IReadOnlyCollection<MarkVendor> MarkVendorCollection { get; }

        Task<bool> IsFilterAppliedAsync();

        Task<IReadOnlyCollection<VendorItem>> GetSelectedVendorsAsync();

        void DeselectAllVendors();

        /// <summary>
        /// Unlike the async calls below, this method and its cancel counterpart take no
        /// CancellationToken and return void.
        /// </summary>
        void StartDeselectAllVendorsWithDelay();

        void CancelDeselectAllVendorsWithDelay();

        /// <summary>
        /// The token defaults to an uncancellable CancellationToken, so each refresh, show and sort
        /// call can be made without one.
        /// </summary>
        Task RefreshVendorMarksAsync(CancellationToken token = default);

        Task ShowAllVendorMarksAsync(CancellationToken token = default);

        Task ShowSavedVendorMarksAsync(CancellationToken token = default);

        Task ChangeSortVendorsTypeAsync(
            SortVendorType sortVendorType,
            CancellationToken token = default);

        Task RefreshVendorsByCategoryIdsAsync(
            IEnumerable<int> categoryIds,
            CancellationToken token = default);

        Task RefreshVendorsByCategoryAndItemIdsAsync(
            IEnumerable<int> categoryIds,
            IEnumerable<ModelItem> items,
            CancellationToken token = default);

        Task RefreshVendorsByCollectionIdAsync(
            int collectionId,
            CancellationToken token = default);
    }
}
