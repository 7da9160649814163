/*
 * Keeps four independent visibility states for list-page buttons (model loaded, download, clear
 * cache, downloading on error), each held by its own AllowerWithCounterHelper. Each Visible…Async
 * call asks its helper to allow and each Collapse…Async call asks it to disallow. The Is…Visible
 * properties read that helper's IsAllowed, and each …VisibleChanged event forwards subscriptions
 * to the same helper's AllowedChanged. The four states share nothing, so changing one never raises
 * another's event.
 */
using System;
using System.Threading.Tasks;
using Library.Logic.Helpers;

namespace Library.Logic.Buttons
{
    using EventHandler = System.EventHandler;

    /// <seealso cref="Buttons.IButtonsInListPageVisibilityProvider" />
    public class ButtonsInListPageVisibilityProvider : IButtonsInListPageVisibilityProvider
    {
        /// <summary>
        /// Each helper backs one property, one event and one Visible/Collapse pair below; when
        /// editing, keep those members pointing at the same field, or a button would report one
        /// state while another is changed.
        /// </summary>
        private readonly AllowerWithCounterHelper _collapseModelLoadedButtonHelper = new AllowerWithCounterHelper();
        private readonly AllowerWithCounterHelper _collapseDownloadButtonHelper = new AllowerWithCounterHelper();
        private readonly AllowerWithCounterHelper _collapseClearCacheButtonHelper = new AllowerWithCounterHelper();
        private readonly AllowerWithCounterHelper _collapseDownloadingOnErrorButtonHelper = new AllowerWithCounterHelper();

        public bool IsModelLoadedVisible => _collapseModelLoadedButtonHelper.IsAllowed;

        public bool IsDownloadVisible => _collapseDownloadButtonHelper.IsAllowed;

        public bool IsClearCacheVisible => _collapseClearCacheButtonHelper.IsAllowed;

        public bool IsDownloadingOnErrorVisible => _collapseDownloadingOnErrorButtonHelper.IsAllowed;

        /// <summary>
        /// Add and remove put the handler on the helper's event itself, so it fires whenever the
        /// helper raises AllowedChanged, with the helper's chosen sender rather than this provider.
        /// </summary>
        public event EventHandler ModelLoadedVisibleChanged
        {
            add => _collapseModelLoadedButtonHelper.AllowedChanged += value;
            remove => _collapseModelLoadedButtonHelper.AllowedChanged -= value;
        }

        public event EventHandler DownloadVisibleChanged
        {
            add => _collapseDownloadButtonHelper.AllowedChanged += value;
            remove => _collapseDownloadButtonHelper.AllowedChanged -= value;
        }

        public event EventHandler ClearCacheVisibleChanged
        {
            add => _collapseClearCacheButtonHelper.AllowedChanged += value;
            remove => _collapseClearCacheButtonHelper.AllowedChanged -= value;
        }

        public event EventHandler DownloadingOnErrorVisibleChanged
        {
            add => _collapseDownloadingOnErrorButtonHelper.AllowedChanged += value;
            remove => _collapseDownloadingOnErrorButtonHelper.AllowedChanged -= value;
        }

        /// <summary>
        /// The helper's task is returned directly, so callers await the allow itself and any
        /// exception it carries surfaces at that await.
        /// </summary>
        public Task VisibleModelLoadedAsync()
        {
            return _collapseModelLoadedButtonHelper.AllowAsync();
        }

        public Task CollapseModelLoadedAsync()
        {
            return _collapseModelLoadedButtonHelper.DisallowAsync();
        }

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

        public Task VisibleDownloadingOnErrorAsync()
        {
            return _collapseDownloadingOnErrorButtonHelper.AllowAsync();
        }

        public Task CollapseDownloadingOnErrorAsync()
        {
            return _collapseDownloadingOnErrorButtonHelper.DisallowAsync();
        }
    }
}
