using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Contract for the grade filter: only items whose grade equals OnlyGradeEquals pass.
    /// </summary>
    public interface IFilterByGrade
    {
        bool IsFilterApplied { get; }
        int? OnlyGradeEquals { get; }
        event EventHandler FilterChanged;
        void FilterOnlyGrade(int grade);
        void CleanFilterOnlyGrade();
        void StartCleanFilterByGradeWithDelay();
        void CancelCleanFilterByGradeWithDelay();
    }
}
