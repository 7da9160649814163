/*
 * Downloads an address to a local file over one HttpClient per instance. When the file is not to
 * be replaced, it resumes a partial file with an HTTP Range request. TryDownloadFileAsync prepares
 * the file and its directory and sends the request with any extra headers. It then streams the
 * body to disk in 81,920-byte chunks, reports whole-percent progress, and returns the response
 * headers. Errors are not thrown but returned as a failed TryResult, wrapped in a
 * TaskCanceledException when the token was cancelled.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Infrastructure.Network;
using Library.Logic.Network.Models;
#endregion

namespace Library.Logic.Network
{
    /// <summary>
    ///     Represents a simple file downloader
    /// </summary>
    public class SimpleFileDownloader : ISimpleFileDownloader, IDisposable
    {
        #region Private Fields
        private readonly IFileProvider _fileProvider;
        private readonly IPathProvider _pathProvider;
        private readonly IDirectoryProvider _directoryProvider;
        private readonly HttpClient _httpClient;
        #endregion
        #region Constructors
        /// <summary>
        /// Creates an instance of <see cref="SimpleFileDownloader"/>.
        /// </summary>
        public SimpleFileDownloader(
            IFileProvider fileProvider, 
            IPathProvider pathProvider, 
            IDirectoryProvider directoryProvider)
        {
            _fileProvider = fileProvider;
            _pathProvider = pathProvider;
            _directoryProvider = directoryProvider;

            // The timeout is infinite, so a long download is stopped only by its cancellation
            // token or a connection failure.
            _httpClient = new HttpClient
            {
                Timeout = Timeout.InfiniteTimeSpan
            };
        }
        #endregion

        #region Public Methods
        /// <inheritdoc cref="ISimpleFileDownloader.TryDownloadFileAsync(string,string,bool,IProgress{int},IReadOnlyDictionary{string,string},CancellationToken)" />
        public async Task<TryResult<IDictionary<string, string>>> TryDownloadFileAsync(
            string address,
            string fileName,
            bool replaceFile = true,
            IProgress<int> progress = null,
            IReadOnlyDictionary<string, string> headers = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Checked before the file is touched, so a call that is already cancelled does not
                // delete an existing file.
                cancellationToken.ThrowIfCancellationRequested();

                // With replaceFile false an existing file is kept, and only the bytes after its
                // length are asked for, to continue a broken download.
                if (replaceFile && _fileProvider.Exists(fileName))
                {
                    _fileProvider.Delete(fileName);
                }
                // The length of a remaining file becomes the resume offset; it is 0 when there is
                // no file or it was just deleted.
                var downloadedSize = _fileProvider.Exists(fileName) ? _fileProvider.GetFileInfo(fileName).Length : 0;

                var directory = _pathProvider.GetDirectoryName(fileName);
                _directoryProvider.CreateDirectoryIfMissing(directory);

                using (var request = new HttpRequestMessage(HttpMethod.Get, address))
                {
                    // Null headers are treated as none.
                    headers.EmptyIfNull().ForEach(header => request.Headers.Add(header.Key, header.Value));
                    // For example, an existing 1,000-byte file sends "Range: bytes=1000-".
                    if (downloadedSize > 0)
                        request.Headers.Range = new RangeHeaderValue(downloadedSize, null);

                    // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                    // to disk instead of buffered in memory.
                    using (var response = await _httpClient
                        .SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken)
                        .ConfigureAwait(false))
                    {
                        // A file that is already whole is answered 416 and kept as it is.
                        if (downloadedSize > 0 && response.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                            return ((IDictionary<string, string>)response.Headers.ToDictionary(h => h.Key, h => string.Join(", ", h.Value))).ToTryResult();

                        // Any other status outside the success range throws and comes back as a
                        // failed result.
                        response.EnsureSuccessStatusCode();

                        var contentLength = response.Content.Headers.ContentLength;
                        // -1 marks an unknown length, which leaves the initial 0 as the only
                        // progress report.
                        var totalFileSize = contentLength ?? -1;

                        using (var contentStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        // A server that ignores the range sends the whole file, which then
                        // replaces the partial one.
                        using (var fileStream = response.StatusCode == HttpStatusCode.PartialContent
                            ? _fileProvider.Open(fileName, FileMode.Append, FileAccess.Write)
                            : _fileProvider.Create(fileName, 81920, FileOptions.Asynchronous))
                        {
                            // The same size as the buffer given to a newly created file stream.
                            var buffer = new byte[81920];
                            long totalBytesRead = 0;
                            int bytesRead;

                            int lastProgress = 0;
                            progress?.Report(lastProgress);

                            while ((bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
                            {
                                await fileStream
                                    .WriteAsync(buffer, 0, bytesRead, cancellationToken)
                                    .ConfigureAwait(false);

                                totalBytesRead += bytesRead;

                                if (totalFileSize > 0 && progress != null)
                                {
                                    // Counts only this response's bytes against its
                                    // Content-Length, which for a resumed 206 response covers just
                                    // the remaining part; for example 40,960 of 81,920 bytes gives
                                    // 50.
                                    var currentProgress = Math.Max(0, Math.Min(100, (int)((double)totalBytesRead / totalFileSize * 100)));
                                    // Reports only when the whole percentage changes, so a
                                    // download gives at most 101 reports, counting the initial 0.
                                    if (lastProgress != currentProgress)
                                    {
                                        progress.Report(lastProgress = currentProgress);
                                    }
                                }
                            }

                            // Values of a header name found in both collections are joined into
                            // one comma-separated value.
                            var responseHeaders = response.Headers.Concat(response.Content.Headers);
                            var groupedResponseHeaders = responseHeaders
                                .GroupBy(h => h.Key)
                                .ToDictionary(g => g.Key, g => string.Join(", ", g.SelectMany(h => h.Value)));

                            return ((IDictionary<string, string>)groupedResponseHeaders).ToTryResult();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The token is checked rather than the exception type, so any failure after
                // cancellation was requested is reported as a TaskCanceledException with the
                // original exception inside it.
                return (TryResult<IDictionary<string, string>>)(cancellationToken.IsCancellationRequested
                    ? new TaskCanceledException(null, exception).ToFailedTryResult()
                    : exception.ToFailedTryResult());
            }
        }
        #endregion

        /// <summary>
        /// After this, later downloads on the instance fail, and the failure comes back as a failed
        /// result.
        /// </summary>
        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }
}
