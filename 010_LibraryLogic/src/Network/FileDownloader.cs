using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Services.Network;
using Pri.LongPath;

namespace Library.Logic.Network
{
	/// <summary>
	/// Downloads a file and, when the target is kept, resumes by requesting only the bytes after
	/// its current length.
	/// </summary>
	public class FileDownloader: IFileDownloader
	{
		private static readonly int BufferSize = 1024000; // buffer size, can be changed according to your need
		private readonly IFileProvider _fileProvider;

		private FileStream _saveFileStream;
		private Stream _responseStream;

		public FileDownloader(IFileProvider fileProvider)
		{
			_fileProvider = fileProvider;
		}

		/// <summary>
		/// Downloads the file from address and put it to fileName.
		/// </summary>
		public async Task<TryResult> TryDownloadFileAsync(
			string address,
			string fileName,
			bool replaceFile = true,
			IProgress<int> progress = null,
			CancellationToken cancellationToken = default
		)
		{
			try
			{
				long downloadedSize = 0, // already downloaded size
					 fileSize = 0;     // target file size

				// open file to save
				if (_fileProvider.Exists(fileName))
				{
					if (replaceFile)
					{
						_fileProvider.Delete(fileName);
						_saveFileStream = _fileProvider.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
					}
					else
					{
						var targetFileInfo = _fileProvider.GetFileInfo(fileName);
						// An existing partial file's length becomes the start offset, and new
						// bytes are appended after it.
						downloadedSize = targetFileInfo.Length; // the file was exists, set the already downloaded length to the current file size
						_saveFileStream = _fileProvider.Open(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
					}
				} 
				else
				{
					_saveFileStream = _fileProvider.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite); // Файл не существует, значит мы создаем новый.
				}

				// get the target file info
				try
				{
					fileSize = await GetFileSizeAsync(address).ConfigureAwait(false); // get file size
					// If the HEAD request gives no Content-Length the size is -1, and the file is
					// downloaded, since it cannot be known complete.
					if (fileSize >= 0 && downloadedSize >= fileSize) // if the already downloaded equals target file, then return
					{
						return TryResult.Success;
					}
				}
				catch (WebException webEx)
				{
					return webEx.ToFailedTryResult();
				}

				var webRequest = (HttpWebRequest)WebRequest.Create(address);
				// Requests the byte range from downloadedSize onwards, so the server sends only
				// the missing tail.
				webRequest.AddRange(downloadedSize); // add the range header
				var httpWebResponse = (HttpWebResponse)await webRequest.GetResponseAsync().ConfigureAwait(false); // get the repsonse stream
				_responseStream = httpWebResponse.GetResponseStream();
				// A server that ignores the range sends the whole file, which then replaces the
				// partial one.
				if (downloadedSize > 0 && httpWebResponse.StatusCode != HttpStatusCode.PartialContent)
				{
					_saveFileStream.Close();
					_saveFileStream = _fileProvider.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
					downloadedSize = 0;
				}
				var downloadLength = httpWebResponse.ContentLength;
				var downBuffer = new byte[BufferSize];
				int downloaded;
				while ((downloaded = await _responseStream.ReadAsync(downBuffer, 0, downBuffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
				{
					await _saveFileStream.WriteAsync(downBuffer, 0, downloaded, cancellationToken).ConfigureAwait(false);
					downloadedSize += downloaded;
					// Progress is reported only when the response gives a length, and is measured
					// against the full file size.
					if (downloadLength > 0)
					{
						// Counts already-present bytes too; e.g. 600 of 1000 bytes reports 60.
						progress?.Report((int) (((double)downloadedSize / fileSize) * 100));
					}
				}
				return TryResult.Success;
			}
			catch (Exception exception)
			{
				return !cancellationToken.IsCancellationRequested
					? exception.ToFailedTryResult()
					: new TaskCanceledException(null, exception).ToFailedTryResult();
			}
			finally
			{
				// Flushes whatever was written before closing, so a failed or cancelled download
				// leaves a partial file that a later call can resume.
				// The streams are closed even when the flush fails.
				try
				{
					if (_saveFileStream != null)
					{
						await _saveFileStream.FlushAsync().ConfigureAwait(false);
					}
				}
				finally
				{
					_saveFileStream?.Close();
					_responseStream?.Close();
				}
			}
		}

		/// <summary>
		/// Returns -1 when the HEAD response has no parsable Content-Length.
		/// </summary>
		private static async Task<long> GetFileSizeAsync(string url)
		{
			var result = -1L;
			var request = WebRequest.Create(url);
			request.Method = "HEAD";
			using var response = await request.GetResponseAsync().ConfigureAwait(false);
			if (long.TryParse(response.Headers.Get("Content-Length"), out var contentLength))
			{
				result = contentLength;
			}

			return result;
		}
	}
}
