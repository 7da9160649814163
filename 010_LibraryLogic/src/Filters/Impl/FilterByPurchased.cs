/*
 * Maps the purchased filter onto FilterBase, whose single token source lets each new delayed clean
 * replace the one before it.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByPurchased : FilterBase, IFilterByPurchased
{
    public void FilterOnlyPurchased() => SetFilterApplied(true);

    public void CleanFilterOnlyPurchased() => SetFilterApplied(false);

    public void StartCleanFilterByPurchasedWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByPurchasedWithDelay() => CancelCleanWithDelay();
}
