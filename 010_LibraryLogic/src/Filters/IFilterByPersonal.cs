/*
 * On/off contract for the personal filter, with an applied flag, a FilterChanged event, apply and
 * clean calls, and a delayed clean that can be cancelled.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByPersonal
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        void FilterOnlyPersonal();
        void CleanFilterOnlyPersonal();
        void StartCleanFilterByPersonalWithDelay();
        void CancelCleanFilterByPersonalWithDelay();
    }
}
