/*
 * Maps the has-website filter onto FilterBase; starting a delayed clean replaces any clean already
 * pending, so only the latest one runs.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByHasWebsite : FilterBase, IFilterByHasWebsite
{
    public void FilterOnlyHasWebsite() => SetFilterApplied(true);

    public void CleanFilterOnlyHasWebsite() => SetFilterApplied(false);

    public void StartCleanFilterByHasWebsiteWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByHasWebsiteWithDelay() => CancelCleanWithDelay();
}
