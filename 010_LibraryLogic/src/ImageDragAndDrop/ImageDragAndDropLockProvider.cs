/*
 * Tracks whether image drag and drop is allowed by handing the flag, the change event and the
 * async allow and disallow calls to its own AllowerWithCounterHelper instance. Handlers added here
 * are attached directly to the helper's AllowedChanged event, so the sender they receive is
 * whatever the helper passes.
 */
using Library.Logic.Helpers;

namespace Library.Logic.ImageDragAndDrop
{
    public class ImageDragAndDropLockProvider : IImageDragAndDropLockProvider
    {
        #region fields

        private readonly AllowerWithCounterHelper _allowerHelper = new AllowerWithCounterHelper();

        #endregion

        #region properties

        public bool IsImageDragAndDropAllowed => _allowerHelper.IsAllowed;

        #endregion

        #region event handling

        public event System.EventHandler ImageDragAndDropAllowedChanged
        {
            add => _allowerHelper.AllowedChanged += value;
            remove => _allowerHelper.AllowedChanged -= value;
        }

        #endregion

        #region methods

        public System.Threading.Tasks.Task AllowAsync() => _allowerHelper.AllowAsync();

        public System.Threading.Tasks.Task DisallowAsync() => _allowerHelper.DisallowAsync();

        #endregion
    }
}
