/*
 * On/off contract for the Pro filter, with an applied flag, a FilterChanged event, apply, clean,
 * and a cancellable delayed clean.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByPro
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        void FilterOnlyPro();
        void CleanFilterOnlyPro();
        void StartCleanFilterByProWithDelay();
        void CancelCleanFilterByProWithDelay();
    }
}
