/*
 * Maps the downloaded filter onto FilterBase: each switch cancels a pending delayed clean, and
 * repeating the current state raises no event.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByDownloaded : FilterBase, IFilterByDownloaded
{
    public void FilterOnlyDownloaded() => SetFilterApplied(true);

    public void CleanFilterOnlyDownloaded() => SetFilterApplied(false);

    public void StartCleanFilterByDownloadedWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByDownloadedWithDelay() => CancelCleanWithDelay();
}
