/*
 * Maps the owned filter onto FilterBase; cleaning it while it is already off changes nothing and
 * raises no FilterChanged.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByOwned : FilterBase, IFilterByOwned
{
    public void FilterOnlyOwned() => SetFilterApplied(true);

    public void CleanFilterOnlyOwned() => SetFilterApplied(false);

    public void StartCleanFilterByOwnedWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByOwnedWithDelay() => CancelCleanWithDelay();
}
