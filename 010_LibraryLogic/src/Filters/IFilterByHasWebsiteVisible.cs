using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Controls whether the has-website filter is shown, separately from whether it is applied.
    /// </summary>
    public interface IFilterByHasWebsiteVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByHasWebsite();
        void HideFilterByHasWebsite();
    }
}
