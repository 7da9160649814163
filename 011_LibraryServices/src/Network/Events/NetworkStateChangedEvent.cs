namespace Library.Services.Network.Events
{
    using System;

    /// <summary>
    ///     Fires when network state changes.
    /// </summary>
    public class NetworkStateChangedEvent : EventArgs
    {
        #region ctor

        /// <summary>
        ///     Default ctor.
        /// </summary>
        /// <param name="isConnected">Is network connected.</param>
        public NetworkStateChangedEvent(bool isConnected)
        {
            // Set only here, so every handler of one raise sees the same connection state.
            IsConnected = isConnected;
        }

        #endregion

        #region props

        /// <summary>
        ///     Is network connected.
        /// </summary>
        public bool IsConnected { get; }

        #endregion
    }
}
