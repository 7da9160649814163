/*
 * Range filter contract in which nullable begin and end bounds are set together in one call and
 * exposed through BeginRange and EndRange, while cleaning and delayed cleaning mirror the other
 * filters.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByTrianglesNumber
    {
        bool IsFilterApplied { get; }
        int? EndRange { get; }
        int? BeginRange { get; }
        event EventHandler FilterChanged;
        void FilterOnlyTrianglesNumberRange(int? beginRange, int? endRange);
        void CleanFilterOnlyTrianglesNumberRange();
        void StartCleanFilterByTrianglesNumberRangeWithDelay();
        void CancelCleanFilterByTrianglesNumberRangeWithDelay();
    }
}
