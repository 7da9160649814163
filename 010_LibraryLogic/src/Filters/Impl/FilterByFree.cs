/*
 * Maps the free filter onto FilterBase, whose delayed clean switches it off after half a second
 * unless cancelled first.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByFree : FilterBase, IFilterByFree
{
    public void FilterOnlyFree() => SetFilterApplied(true);

    public void CleanFilterOnlyFree() => SetFilterApplied(false);

    public void StartCleanFilterByFreeWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByFreeWithDelay() => CancelCleanWithDelay();
}
