/*
 * Counts nested disallow requests: each DisallowAsync raises a counter, each AllowAsync lowers it,
 * and IsAllowed is true only while the counter is zero or below. Both updates run under one async
 * lock, and AllowedChanged fires only when IsAllowed flips.
 */
using Nito.AsyncEx;
using System;
using System.Threading.Tasks;

namespace Library.Logic.Helpers
{
    public class AllowerWithCounterHelper
    {
        #region Properties

        private bool _isAllowed;
        public bool IsAllowed { get => _isAllowed; private set
            {
                if (_isAllowed == value) return;
                _isAllowed = value;
                this.AllowedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion


        #region Events 

        public event EventHandler AllowedChanged;
        #endregion


        private int _lockCount;
        private readonly AsyncLock _asyncLock;

        public AllowerWithCounterHelper()
        {
            // Starts allowed with the counter at zero.
            this.IsAllowed = true;
            this._asyncLock = new AsyncLock();
        }


        public async Task AllowAsync()
        {
            using (await _asyncLock.LockAsync().ConfigureAwait(false))
            {
                // Example: two DisallowAsync calls give count 2; one AllowAsync leaves 1, still
                // disallowed; a second gives 0 and IsAllowed becomes true. Extra Allow calls drive
                // the count below zero, and later Disallow calls must lift it above zero before
                // IsAllowed turns false.
                _lockCount--;
                IsAllowed = _lockCount <= 0;
            }
        }
        public async Task DisallowAsync()
        {
            using (await _asyncLock.LockAsync().ConfigureAwait(false))
            {
                _lockCount++;
                IsAllowed = _lockCount <= 0;
            }
        }



    }

}
