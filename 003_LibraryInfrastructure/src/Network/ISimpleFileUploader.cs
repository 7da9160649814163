namespace Library.Infrastructure.Network
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>Use to upload files manually.</summary>
    public interface ISimpleFileUploader
    {
        /// <summary>Upload manually.</summary>
        /// <param name="address">Full http remote path to file.<br/>Example: https://example.com/files/update.zip</param>
        /// <param name="fileName">Absolute path to get file for uploading.</param>
        /// <param name="progress">Showing uploading progress. <code>null</code> by default.</param>
        /// <param name="headers">A copyable headers dictionary.</param>
        /// <param name="cancellationToken">Cancellation of uploading. <code>default</code> by default.</param>
        Task<TryResult<IDictionary<string, string>>> TryUploadFileAsync(
            string address,
            string fileName,
            IProgress<int>? progress = null,
            IReadOnlyDictionary<string, string>? headers = null,
            CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Uploads an in-memory byte array instead of reading a file from disk. The other
        /// parameters and the result match the path-based overload.
        /// </summary>
        Task<TryResult<IDictionary<string, string>>> TryUploadFileAsync(
            string address,
            byte[] fileContent,
            IProgress<int>? progress = null,
            IReadOnlyDictionary<string, string>? headers = null,
            CancellationToken cancellationToken = default);
    }
}
