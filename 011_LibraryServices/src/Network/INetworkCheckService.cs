namespace Library.Services.Network
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using Events;

    /// <summary>
    ///     Network check service.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
    public interface INetworkCheckService
    {
        #region events

        /// <summary>
        ///     Event fires when network state changes.
        /// </summary>
        event EventHandler<NetworkStateChangedEvent> OnNetworkStateChanged;

        #endregion

        #region methods

        /// <summary>
        ///     Get connection status.
        /// </summary>
        /// <returns>whether is connected or not.</returns>
        Task<bool> GetIsConnectedAsync();

        /// <summary>
        ///     Refresh and get connection status.
        /// </summary>
        /// <param name="timeout">Time to do checking.</param>
        /// <returns>whether is connected or not.</returns>
        Task<bool> RefreshAndGetIsConnectedAsync(
            TimeSpan timeout);

        /// <summary>
        ///     Continuous checking.
        /// </summary>
        void BeginBackgroundChecking();

        #endregion
    }
}
