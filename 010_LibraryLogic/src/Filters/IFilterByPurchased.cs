/*
 * On/off contract for the purchased filter, following the same pattern: an applied flag, a
 * FilterChanged event, apply and clean calls, and a cancellable delayed clean.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByPurchased
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        void FilterOnlyPurchased();
        void CleanFilterOnlyPurchased();
        void StartCleanFilterByPurchasedWithDelay();
        void CancelCleanFilterByPurchasedWithDelay();
    }
}
