using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Controls whether the grade filter is shown, separately from whether it is applied.
    /// </summary>
    public interface IFilterByGradeVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByGrade();
        void HideFilterByGrade();
    }
}
