/*
 * Maps the pro filter onto FilterBase; a delayed clean raises FilterChanged from a thread-pool
 * thread after 500 ms.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByPro : FilterBase, IFilterByPro
{
    public void FilterOnlyPro() => SetFilterApplied(true);

    public void CleanFilterOnlyPro() => SetFilterApplied(false);

    public void StartCleanFilterByProWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByProWithDelay() => CancelCleanWithDelay();
}
