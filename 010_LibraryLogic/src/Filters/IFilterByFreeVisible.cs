using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Controls whether the free filter is shown, separately from whether it is applied.
    /// </summary>
    public interface IFilterByFreeVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByFree();
        void HideFilterByFree();
    }
}
