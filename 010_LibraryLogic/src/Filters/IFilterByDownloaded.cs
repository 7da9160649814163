using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Contract for the downloaded-items filter; FilterChanged reports each switch on or off.
    /// </summary>
    public interface IFilterByDownloaded
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        void FilterOnlyDownloaded();
        void CleanFilterOnlyDownloaded();
        /// <summary>
        /// A delayed clean can be withdrawn with CancelCleanFilterByDownloadedWithDelay before it runs.
        /// </summary>
        void StartCleanFilterByDownloadedWithDelay();
        void CancelCleanFilterByDownloadedWithDelay();
    }
}
