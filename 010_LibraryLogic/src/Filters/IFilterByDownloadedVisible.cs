using System;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Controls whether the downloaded-items filter is shown, separately from whether it is applied.
    /// </summary>
    public interface IFilterByDownloadedVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByDownloaded();
        void HideFilterByDownloaded();
    }
}
