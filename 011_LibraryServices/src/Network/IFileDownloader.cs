namespace Library.Services.Network
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Infrastructure;

    /// <summary>
    ///     File downloader.
    /// </summary>
    public interface IFileDownloader
    {
        #region methods

        /// <summary>
        ///     Try to download file.
        /// </summary>
        /// <param name="address">File Url.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="replaceFile">Replace downloaded file with same name if exist.</param>
        /// <param name="progressChangedCallback">Progress callback.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Downloading result.</returns>
        Task<TryResult> TryDownloadFileAsync(
            string address,
            string fileName,
            bool replaceFile = true,
            IProgress<int> progressChangedCallback = default,
            CancellationToken cancellationToken = default);

        #endregion
    }
}
