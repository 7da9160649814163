using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Contract for the free filter; FilterChanged reports each switch on or off.
    /// </summary>
    public interface IFilterByFree
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        void FilterOnlyFree();
        void CleanFilterOnlyFree();
        /// <summary>
        /// A delayed clean can be withdrawn with CancelCleanFilterByFreeWithDelay before it runs.
        /// </summary>
        void StartCleanFilterByFreeWithDelay();
        void CancelCleanFilterByFreeWithDelay();
    }
}
