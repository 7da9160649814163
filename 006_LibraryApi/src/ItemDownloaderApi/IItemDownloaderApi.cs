using System;
using System.Threading;
using System.Threading.Tasks;
using Library.Infrastructure;

namespace Library.Api.ItemDownloaderApi
{
	public interface IItemDownloaderApi
	{
		/// <summary>
		/// Downloads an item archive from its absolute link into path; progress gets percents.
		/// </summary>
		Task<TryResult> TryDownloadItemAsync(string link, string path, IProgress<int>? progress = null, CancellationToken cancellationToken = default);
	}
}
