/*
 * Contract for showing and hiding four buttons on the list page: model loaded, download, clear
 * cache and downloading on error. Each button has its own flag, change event and Visible/Collapse
 * pair. A caller reads a button's flag and listens to that same button's event.
 */
using System;
using System.Threading.Tasks;

namespace Library.Logic.Buttons
{
    /// <summary>
    /// Visibility of the item buttons on the list page, one counter per button.
    /// </summary>
    public interface IButtonsInListPageVisibilityProvider
    {
        bool IsModelLoadedVisible { get; }
        bool IsDownloadVisible { get; }
        bool IsClearCacheVisible { get; }
        bool IsDownloadingOnErrorVisible { get; }
        event EventHandler ModelLoadedVisibleChanged;
        event EventHandler DownloadVisibleChanged;
        event EventHandler ClearCacheVisibleChanged;
        event EventHandler DownloadingOnErrorVisibleChanged;
        Task VisibleModelLoadedAsync();
        Task CollapseModelLoadedAsync();
        Task VisibleDownloadAsync();
        Task CollapseDownloadAsync();
        Task VisibleClearCacheAsync();
        Task CollapseClearCacheAsync();
        Task VisibleDownloadingOnErrorAsync();
        Task CollapseDownloadingOnErrorAsync();
    }
}
