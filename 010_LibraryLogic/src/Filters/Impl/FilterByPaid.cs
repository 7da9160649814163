/*
 * Maps the paid filter onto FilterBase, which raises FilterChanged only when the applied state
 * actually flips.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByPaid : FilterBase, IFilterByPaid
{
    public void FilterOnlyPaid() => SetFilterApplied(true);

    public void CleanFilterOnlyPaid() => SetFilterApplied(false);

    public void StartCleanFilterByPaidWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByPaidWithDelay() => CancelCleanWithDelay();
}
