/*
 * Declares asynchronous archive operations: building an archive from files on disk or in memory,
 * extracting it, testing it, listing its entries and reading one entry as bytes or text. Each
 * operation returns a TryResult, so failures reach the caller as a value next to the result.
 */
using Library.Infrastructure;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Archives
{
    public interface IArchiveExtractor
    {
        /// <summary>
        /// Compress the given files into .7z archive
        /// </summary>
        /// <param name="filesByPath">Must have DestinationFileName</param>
        Task<TryResult<string>> CompressAsync(IEnumerable<FileByPath> filesByPath,
                                              IEnumerable<FileByContent> filesByContent,
                                              CancellationToken cancellationToken = default);

        /// <summary>
        /// progress receives whole-number percentages, and a null reporter means no progress is
        /// reported.
        /// </summary>
        Task<TryResult<bool>> ExtractAsync(string archivePath,
                                           string destinationDirectory,
                                           IProgress<int> progress = null,
                                           CancellationToken cancellationToken = default);

        Task<TryResult<bool>> CheckAsync(string archivePath, CancellationToken cancellationToken = default);

        Task<TryResult<string[]>> GetFileNamesAsync(string archivePath, CancellationToken cancellationToken = default);

        Task<TryResult<byte[]>> GetFileContentAsync(string archivePath, string archiveFileName, CancellationToken cancellationToken = default);

        /// <summary>
        /// Works like the byte overload, then decodes the entry's bytes with the given encoding.
        /// </summary>
        Task<TryResult<string>> GetFileContentAsync(string archivePath, string archiveFileName, Encoding encoding, CancellationToken cancellationToken = default);
    }
}
