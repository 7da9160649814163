/*
 * Downloads an item archive by handing the link, path, progress and token to the injected
 * ISimpleFileDownloader, then turning its result into the TryResult this API returns.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.Network;

namespace Library.Api.ItemDownloaderApi
{
	/// <summary>
	/// Hands the download on to the file downloader it is given.
	/// </summary>
	public class ItemDownloaderApi : IItemDownloaderApi
	{
		private readonly ISimpleFileDownloader _simpleFileDownloader;

		public ItemDownloaderApi(ISimpleFileDownloader simpleFileDownloader)
		{
			_simpleFileDownloader = simpleFileDownloader;
		}

		public async Task<TryResult> TryDownloadItemAsync(string link, string path, IProgress<int>? progress = null, CancellationToken cancellationToken = default)
		{
			// The true and null fill two further downloader arguments that IItemDownloaderApi does
			// not let callers set.
			var result = await _simpleFileDownloader.TryDownloadFileAsync(link, path, true, progress, null, cancellationToken).ConfigureAwait(false);
			return result.ChangePayload();
		}
	}
}
