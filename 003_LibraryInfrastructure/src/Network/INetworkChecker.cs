/*
 * Contract for checking connectivity asynchronously, bounded by a timeout and cancellable through
 * a token.
 */
namespace Library.Infrastructure.Network
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public interface INetworkChecker
    {
        Task<bool> CheckIsConnectedAsync(TimeSpan timeout, CancellationToken token);
    }
}
