/*
 * Runs a list of model items through the optional application mode step and then through each
 * filter whose IsFilterApplied flag is set, in a fixed order. Every active filter narrows the
 * previous result, so the filters combine as AND. The filter objects are injected and shared, and
 * the lambdas read their values, such as the grade, author or triangle range, only when the result
 * is enumerated, so changes made before enumeration affect what comes out.
 */
using System.Linq;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;
using Library.Logic.Filters;
using Library.Logic.ItemsApplicationModeApplyer;

namespace Library.Logic.ItemsFilterApplyer
{
    public class ItemsFilterApplyer : IItemsFilterApplyer
    {
        #region fields

        private readonly IFilterByPro _filterByPro;
        private readonly IFilterByPaid _filterByPaid;
        private readonly IFilterByFree _filterByFree;
        private readonly IFilterByOwned _filterByOwned;
        private readonly IFilterByGrade _filterByGrade;
        private readonly IFilterByAuthor _filterByAuthor;
        private readonly IFilterByPersonal _filterByPersonal;
        private readonly IFilterByPurchased _filterByPurchased;
        private readonly IFilterByDownloaded _filterByDownloaded;
        private readonly IFilterByHasWebsite _filterByHasWebsite;
        private readonly IFilterByVendorKnown _filterByVendorKnown;
        private readonly Subscriptions.ISubscriptionProvider _subscriptionProvider;
        private readonly IFilterByTrianglesNumber _filterByTrianglesNumber;
        private readonly IItemsApplicationModeApplyer _itemsApplicationModeApplyer;

        #endregion

        #region constructors

        public ItemsFilterApplyer(
            IFilterByPro filterByPro,
            IFilterByPaid filterByPaid,
            IFilterByFree filterByFree,
            IFilterByOwned filterByOwned,
            IFilterByGrade filterByGrade,
            IFilterByAuthor filterByAuthor,
            IFilterByPersonal filterByPersonal,
            IFilterByPurchased filterByPurchased,
            IFilterByDownloaded filterByDownloaded,
            IFilterByHasWebsite filterByHasWebsite,
            IFilterByVendorKnown filterByVendorKnown,
            Subscriptions.ISubscriptionProvider subscriptionProvider,
            IFilterByTrianglesNumber filterByTrianglesNumber,
            IItemsApplicationModeApplyer itemsApplicationModeApplyer)
        {
            _filterByPro = filterByPro;
            _filterByPaid = filterByPaid;
            _filterByFree = filterByFree;
            _filterByOwned = filterByOwned;
            _filterByGrade = filterByGrade;
            _filterByAuthor = filterByAuthor;
            _filterByPersonal = filterByPersonal;
            _filterByPurchased = filterByPurchased;
            _filterByDownloaded = filterByDownloaded;
            _filterByHasWebsite = filterByHasWebsite;
            _filterByVendorKnown = filterByVendorKnown;
            _filterByTrianglesNumber = filterByTrianglesNumber;
            _subscriptionProvider = subscriptionProvider;
            _itemsApplicationModeApplyer = itemsApplicationModeApplyer;
        }

        #endregion

        #region methods

        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<ModelItem>> ApplyFiltersAsync(System.Collections.Generic.IEnumerable<ModelItem> items, bool isApplyCurrentApplicationMode)
        {
            // Uses the provider's current mode, because no mode argument is passed on.
            if (isApplyCurrentApplicationMode)
            {
                items = await _itemsApplicationModeApplyer.ApplyApplicationModeAsync(items).ConfigureAwait(false);
            }

            // Pro, Paid and Free each test AccessStatus, so turning on any two of them leaves an
            // empty list.
            if (_filterByPro.IsFilterApplied)
            {
                items = items.Where(c => c.AccessStatus == ItemAccessStatus.Pro);
            }

            if (_filterByPaid.IsFilterApplied)
            {
                items = items.Where(c => c.AccessStatus == ItemAccessStatus.Paid);
            }

            if (_filterByFree.IsFilterApplied)
            {
                // Free also accepts Vallanix items, so both access statuses count as free here.
                items = items.Where(c => c.AccessStatus == ItemAccessStatus.Vallanix || c.AccessStatus == ItemAccessStatus.Free);
            }

            // Owned excludes personal items, which the Personal filter below selects on its own,
            // so with both filters on nothing is left.
            if (_filterByOwned.IsFilterApplied)
            {
                items = items.Where(c => c.IsOwned && !c.IsPersonal);
            }

            if (_filterByPersonal.IsFilterApplied)
            {
                items = items.Where(c => c.IsPersonal);
            }

            if (_filterByGrade.IsFilterApplied)
            {
                items = items.Where(c => c.Grade == _filterByGrade.OnlyGradeEquals);
            }

            if (_filterByAuthor.IsFilterApplied)
            {
                items = items.Where(c => c.CreatedBy.IsEqualsIgnoreCase(_filterByAuthor.AuthorId));
            }

            if (_filterByPurchased.IsFilterApplied)
            {
                var purchases = await _subscriptionProvider.GetActivePurchasesAsync().ConfigureAwait(false);
                // When the purchases can't be fetched, this filter is skipped and the items pass
                // through unchanged, unlike MyItems mode, which falls back to owned items.
                if (!purchases.IsFaulted)
                {
                    // Purchases are fetched once here, and the lambda scans them for each item, so
                    // the check costs the number of items times the number of purchases.
                    items = items.Where(c => purchases.Value.Any(purchase => purchase.ItemId == c.Id));
                }
            }

            if (_filterByDownloaded.IsFilterApplied)
            {
                items = items.Where(c => c.State == ItemState.Cached);
            }

            if (_filterByHasWebsite.IsFilterApplied)
            {
                // A missing vendor gives a null URL through the ?. operator, and IsSignificant
                // decides the outcome for that case.
                items = items.Where(c => (c.Vendor?.Url).IsSignificant());
            }

            if (_filterByVendorKnown.IsFilterApplied)
            {
                // In the same way, a missing vendor passes a null id to IsVendorIdKnown.
                items = items.Where(c => _filterByVendorKnown.IsVendorIdKnown(c.Vendor?.Id));
            }

            if (_filterByTrianglesNumber.IsFilterApplied)
            {
                // Each bound is optional and inclusive. With BeginRange 1000 and EndRange null,
                // items with 1000 or more triangles remain; with 1000 and 5000, items from 1000
                // through 5000 remain.
                if (_filterByTrianglesNumber.BeginRange != null)
                {
                    items = items.Where(c => c.TrianglesNumber >= _filterByTrianglesNumber.BeginRange.Value);
                }

                if (_filterByTrianglesNumber.EndRange != null)
                {
                    items = items.Where(c => c.TrianglesNumber <= _filterByTrianglesNumber.EndRange.Value);
                }
            }

            return items;
        }

        #endregion
    }
}
