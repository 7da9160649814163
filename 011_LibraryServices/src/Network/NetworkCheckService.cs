/*
 * Keeps the last known connectivity state and the UTC time it was taken, and raises
 * OnNetworkStateChanged whenever a check's answer differs from the stored one. GetIsConnectedAsync
 * answers from that state while it is younger than the on-action interval. Otherwise it calls
 * RefreshAndGetIsConnectedAsync, which is also the step the background loop repeats. Both paths
 * write the same two fields.
 */
namespace Library.Services.Network
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Common;
    using Events;
    using Infrastructure.Network;

    /// <summary>
    ///     Network check service on the network checker. A state younger than the on-action
    ///     interval is answered without a new check.
    /// </summary>
    public class NetworkCheckService : INetworkCheckService
    {
        #region fields

        /// <summary>
        /// Read once when the type is first used. It serves as the cache lifetime, the timeout of
        /// the check and the background loop's check timeout.
        /// </summary>
        private static readonly TimeSpan OnActionInterval = TimeSpan.FromSeconds(ConfigurationTokens.ConnectionCheckIntervalInSecondsOnAction);

        private readonly INetworkChecker _networkChecker;

        /// <summary>
        /// Stays null until the first check finishes. The first refresh therefore always differs
        /// from it and raises the event, and the cache is never used before then.
        /// </summary>
        private bool? _isConnected;
        private DateTime _checkedAt;
        /// <summary>
        /// 0 or 1, changed only through Interlocked so that concurrent starts are told apart.
        /// </summary>
        private int _isBackgroundChecking;

        #endregion

        #region ctor

        public NetworkCheckService(INetworkChecker networkChecker)
        {
            _networkChecker = networkChecker;
        }

        #endregion

        #region events

        public event EventHandler<NetworkStateChangedEvent> OnNetworkStateChanged;

        #endregion

        #region INetworkCheckService

        public Task<bool> GetIsConnectedAsync()
        {
            // For example, with a 10-second interval, a state checked 4 seconds ago is returned
            // without a check. At 10 seconds or more, or before any check, a new check runs.
            if (_isConnected.HasValue && DateTime.UtcNow - _checkedAt < OnActionInterval)
            {
                return Task.FromResult(_isConnected.Value);
            }

            // The on-action interval also bounds how long this fresh check may take.
            return RefreshAndGetIsConnectedAsync(OnActionInterval);
        }

        public async Task<bool> RefreshAndGetIsConnectedAsync(TimeSpan timeout)
        {
            // The check cannot be cancelled from here: it ends only by answering or by hitting the
            // timeout.
            var isConnected = await _networkChecker.CheckIsConnectedAsync(timeout, CancellationToken.None).ConfigureAwait(false);
            var wasConnected = _isConnected;

            _isConnected = isConnected;
            _checkedAt = DateTime.UtcNow;

            // A bool? compared with a bool, so null against true or false counts as a change and
            // fires the event.
            if (wasConnected != isConnected)
            {
                OnNetworkStateChanged?.Invoke(this, new NetworkStateChangedEvent(isConnected));
            }

            return isConnected;
        }

        /// <summary>
        ///     Starts one endless check loop; later calls do nothing. The loop checks more often
        ///     while the network is down.
        /// </summary>
        public void BeginBackgroundChecking()
        {
            // Exchange stores 1 and returns the old value. Only the first caller sees 0 and starts
            // the loop, even when several threads call at once.
            if (Interlocked.Exchange(ref _isBackgroundChecking, 1) == 1)
            {
                return;
            }

            Task.Run(async () =>
            {
                while (true)
                {
                    var isConnected = await RefreshAndGetIsConnectedAsync(OnActionInterval).ConfigureAwait(false);
                    // A check that finds the network down shortens or lengthens the next wait to
                    // the on-drop interval. A connected result uses the normal interval.
                    var interval = isConnected
                        ? ConfigurationTokens.ConnectionCheckIntervalInSeconds
                        : ConfigurationTokens.ConnectionCheckIntervalOnDropInSeconds;

                    await Task.Delay(TimeSpan.FromSeconds(interval)).ConfigureAwait(false);
                }
            });
        }

        #endregion
    }
}
