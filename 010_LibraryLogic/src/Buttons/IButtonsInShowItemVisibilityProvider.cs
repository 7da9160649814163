using System.Threading.Tasks;

namespace Library.Logic.Buttons
{
    /// <summary>
    /// Visibility of the download and clear-cache buttons on the item page.
    /// </summary>
    public interface IButtonsInShowItemVisibilityProvider
    {
        bool IsDownloadVisible { get; }
        bool IsClearCacheVisible { get; }
        Task VisibleDownloadAsync();
        Task CollapseDownloadAsync();
        Task VisibleClearCacheAsync();
        Task CollapseClearCacheAsync();
    }
}
