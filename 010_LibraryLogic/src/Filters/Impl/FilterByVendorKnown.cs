using Library.Common;

namespace Library.Logic.Filters.Impl;

public class FilterByVendorKnown : FilterBase, IFilterByVendorKnown
{
    /// <summary>
    /// An item without a vendor, or with one of the excluded vendor ids, has no known vendor.
    /// </summary>
    public bool IsVendorIdKnown(int? id) => id != null && !ConfigurationTokens.VendorKnownFilterExcludedIds.Contains(id.Value);

    public void FilterOnlyVendorKnown() => SetFilterApplied(true);

    public void CleanFilterOnlyVendorKnown() => SetFilterApplied(false);

    public void StartCleanFilterByVendorKnownWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByVendorKnownWithDelay() => CancelCleanWithDelay();
}
