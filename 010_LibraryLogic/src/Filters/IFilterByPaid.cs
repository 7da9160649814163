/*
 * Has the same shape as the owned filter, for paid items, with a flag, a FilterChanged event,
 * apply, clean, and a cancellable delayed clean.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByPaid
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        void FilterOnlyPaid();
        void CleanFilterOnlyPaid();
        void StartCleanFilterByPaidWithDelay();
        void CancelCleanFilterByPaidWithDelay();
    }
}
