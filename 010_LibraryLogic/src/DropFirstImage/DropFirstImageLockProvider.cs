/*
 * Exposes a drop-first-image allow flag, its change event and the allow and disallow calls by
 * forwarding each one to a private AllowerWithCounterHelper. Each provider instance owns its own
 * helper, so its state is kept apart from the other lock providers built the same way.
 */
using Library.Logic.Helpers;

namespace Library.Logic.DropFirstImage
{
    public class DropFirstImageLockProvider : IDropFirstImageLockProvider
    {
        #region fields

        private readonly AllowerWithCounterHelper _allowerHelper = new AllowerWithCounterHelper();

        #endregion

        #region properties

        public bool IsDropFirstImageAllowed => _allowerHelper.IsAllowed;

        #endregion

        #region event handling

        public event System.EventHandler DropFirstImageAllowedChanged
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
