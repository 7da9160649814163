/*
 * Keeps an optional begin and end for the triangle count and switches the filter through
 * FilterBase.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByTrianglesNumber : FilterBase, IFilterByTrianglesNumber
{
    public int? EndRange { get; private set; }

    public int? BeginRange { get; private set; }

    /// <summary>
    /// Two open bounds leave nothing to filter by, so the filter is cleaned.
    /// </summary>
    public void FilterOnlyTrianglesNumberRange(int? beginRange, int? endRange)
    {
        // A change to either bound raises FilterChanged even while the filter stays on.
        var isValueChanged = BeginRange != beginRange || EndRange != endRange;
        BeginRange = beginRange;
        EndRange = endRange;
        // Example: (null, 5000) applies the filter; a later (null, null) cleans it and raises
        // FilterChanged once, and the null bounds are kept.
        SetFilterApplied(beginRange != null || endRange != null, isValueChanged);
    }

    public void CleanFilterOnlyTrianglesNumberRange() => SetFilterApplied(false);

    public void StartCleanFilterByTrianglesNumberRangeWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByTrianglesNumberRangeWithDelay() => CancelCleanWithDelay();
}
