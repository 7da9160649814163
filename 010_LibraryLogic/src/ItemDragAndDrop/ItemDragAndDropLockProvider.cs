/*
 * Keeps the item drag-and-drop allow state by forwarding the flag, the change event and both async
 * calls to a private AllowerWithCounterHelper. Each instance has its own helper, so allowing item
 * drag and drop here does not change the image or first-image providers.
 */
using Library.Logic.Helpers;

namespace Library.Logic.ItemDragAndDrop
{
    public class ItemDragAndDropLockProvider : IItemDragAndDropLockProvider
    {
        #region fields

        private readonly AllowerWithCounterHelper _allowerHelper = new AllowerWithCounterHelper();

        #endregion

        #region properties

        public bool IsItemDragAndDropAllowed => _allowerHelper.IsAllowed;

        #endregion

        #region event handling

        public event System.EventHandler ItemDragAndDropAllowedChanged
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
