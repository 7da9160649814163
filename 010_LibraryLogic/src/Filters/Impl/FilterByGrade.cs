/*
 * Switches the grade filter through FilterBase and keeps the one grade that passes.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByGrade : FilterBase, IFilterByGrade
{
    public int? OnlyGradeEquals { get; private set; }

    public void FilterOnlyGrade(int grade)
    {
        // The first grade set always differs from the initial null, and a new grade raises
        // FilterChanged even while the filter stays applied.
        var isValueChanged = OnlyGradeEquals != grade;
        OnlyGradeEquals = grade;
        SetFilterApplied(true, isValueChanged);
    }

    public void CleanFilterOnlyGrade() => SetFilterApplied(false);

    public void StartCleanFilterByGradeWithDelay() => StartCleanWithDelay();

    public void CancelCleanFilterByGradeWithDelay() => CancelCleanWithDelay();
}
