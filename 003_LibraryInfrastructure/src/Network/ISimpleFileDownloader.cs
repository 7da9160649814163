namespace Library.Infrastructure.Network
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>Use to download files manually.</summary>
    public interface ISimpleFileDownloader
    {
        /// <summary>Download manually.</summary>
        /// <param name="address">Full http remote path to file.<br/>Example: https://example.com/files/update.zip</param>
        /// <param name="fileName">Absolute path to save file.</param>
        /// <param name="replaceFile">Replace file if exists. <example>false</example> is used to continue broken downloading. Default value <example>true</example>.</param>
        /// <param name="progress">Showing downloading progress. <code>null</code> by default.</param>
        /// <param name="headers">A copyable headers dictionary.</param>
        /// <param name="cancellationToken">Cancellation of downloading. <code>default</code> by default.</param>
        Task<TryResult<IDictionary<string, string>>> TryDownloadFileAsync(
            string address,
            string fileName,
            bool replaceFile = true,
            IProgress<int>? progress = null,
            IReadOnlyDictionary<string, string>? headers = null,
            CancellationToken cancellationToken = default);
    }
}
