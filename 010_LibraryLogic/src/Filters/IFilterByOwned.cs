/*
 * On/off filter contract with an IsFilterApplied flag, a FilterChanged event, apply and clean
 * calls, and a delayed clean that can be cancelled.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByOwned
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        void FilterOnlyOwned();
        void CleanFilterOnlyOwned();
        void StartCleanFilterByOwnedWithDelay();
        void CancelCleanFilterByOwnedWithDelay();
    }
}
