/*
 * Tracks whether the download and clear-cache buttons on the item view are visible, each through
 * its own AllowerWithCounterHelper that the Visible…Async methods allow and the Collapse…Async
 * methods disallow.
 */
using System.Threading.Tasks;
using Library.Logic.Helpers;

namespace Library.Logic.Buttons
{
    /// <seealso cref="Buttons.IButtonsInShowItemVisibilityProvider" />
    public class ButtonsInShowItemVisibilityProvider : IButtonsInShowItemVisibilityProvider
    {
        /// <summary>
        /// Unlike the list-page provider, no change events are exposed here, so callers can only
        /// read IsDownloadVisible and IsClearCacheVisible to learn the current state.
        /// </summary>
        private readonly AllowerWithCounterHelper _collapseDownloadButtonHelper = new AllowerWithCounterHelper();
        private readonly AllowerWithCounterHelper _collapseClearCacheButtonHelper = new AllowerWithCounterHelper();

        public bool IsDownloadVisible => _collapseDownloadButtonHelper.IsAllowed;

        public bool IsClearCacheVisible => _collapseClearCacheButtonHelper.IsAllowed;

        public Task VisibleDownloadAsync()
        {
            return _collapseDownloadButtonHelper.AllowAsync();
        }

        public Task CollapseDownloadAsync()
        {
            return _collapseDownloadButtonHelper.DisallowAsync();
        }

        public Task VisibleClearCacheAsync()
        {
            return _collapseClearCacheButtonHelper.AllowAsync();
        }

        public Task CollapseClearCacheAsync()
        {
            return _collapseClearCacheButtonHelper.DisallowAsync();
        }
    }
}
