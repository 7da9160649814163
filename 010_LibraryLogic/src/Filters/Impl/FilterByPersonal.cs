/*
 * Maps the personal filter onto FilterBase; switching it on or off directly also withdraws any
 * delayed clean still pending.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByPersonal : FilterBase, IFilterByPersonal
{
    public void FilterOnlyPersonal() => SetFilterApplied(true);

    public void CleanFilterOnlyPersonal() => SetFilterApplied(false);

    public void StartCleanFilterByPersonalWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByPersonalWithDelay() => CancelCleanWithDelay();
}
