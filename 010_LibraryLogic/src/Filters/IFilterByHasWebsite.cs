using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Contract for the has-website filter; FilterChanged reports each switch on or off.
    /// </summary>
    public interface IFilterByHasWebsite
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        void FilterOnlyHasWebsite();
        void CleanFilterOnlyHasWebsite();
        /// <summary>
        /// A delayed clean can be withdrawn with CancelCleanFilterByHasWebsiteWithDelay before it runs.
        /// </summary>
        void StartCleanFilterByHasWebsiteWithDelay();
        void CancelCleanFilterByHasWebsiteWithDelay();
    }
}
