using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;

namespace Library.Api.ItemDownloaderApi
{
	public interface IItemDownloaderApi
	{
		/// <summary>
		/// Downloads an item archive from its absolute link into path; progress gets percents.
		/// </summary>
		Task<TryResult> TryDownloadItemAsync(string link, string path, IProgress<int>? progress = null, CancellationToken cancellationToken = default);
	}

	public class ItemDownloaderApi : IItemDownloaderApi, IDisposable
	{
		private const int BufferSize = 81920;

		private readonly HttpClient _httpClient = new HttpClient();

		public async Task<TryResult> TryDownloadItemAsync(string link, string path, IProgress<int>? progress = null, CancellationToken cancellationToken = default)
		{
			try
			{
				using var response = await _httpClient.GetAsync(link, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
				response.EnsureSuccessStatusCode();

				var length = response.Content.Headers.ContentLength;
				using var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
				using var target = System.IO.File.Create(path);

				var buffer = new byte[BufferSize];
				long received = 0;
				int read;
				while ((read = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
				{
					await target.WriteAsync(buffer, 0, read, cancellationToken).ConfigureAwait(false);
					received += read;
					if (length > 0)
					{
						progress?.Report((int)(received * 100 / length.Value));
					}
				}

				return TryResult.Success;
			}
			catch (Exception exception)
			{
				return exception.ToFailedTryResult();
			}
		}

		public void Dispose()
		{
			_httpClient.Dispose();
		}
	}
}
