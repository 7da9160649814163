/*
 * Downloads from an address and executes the update for a VersionInfo, with optional integer
 * progress reporting and cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Library.Services.ApplicationInfo.Models;

namespace Library.Logic.Updater
{
    public interface IUpdateProvider
    {
        Task DownloadAndExecuteAsync(
            VersionInfo versionInfo,
            string downloadAddress,
            IProgress<int> progressChanged = null,
            CancellationToken cancellationToken = default(CancellationToken));
    }
}
