/*
 * Sends a file or byte array as an HTTP PUT body and reports whole-number percent progress as it
 * goes. SimpleFileUploader wraps the source in a stream that it disposes after the call and
 * attaches the caller's headers. It returns the response headers or a failed result.
 * ProgressableStreamContent copies the source in buffer-sized chunks, and because it reports a
 * length the request can carry a Content-Length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Infrastructure.Network;

namespace Library.Logic.Network
{
	public class ProgressableStreamContent: StreamContent
	{
		private readonly Stream _content;
		private readonly IProgress<int> _progress;
		private readonly int _bufferSize;
		private readonly CancellationToken _cancellationToken;

		private int _oldProgressValue;

		public ProgressableStreamContent(Stream content, IProgress<int> progress, int bufferSize = 81920, CancellationToken cancellationToken = default) : base(content)
		{
			_content = content;
			_progress = progress;
			_bufferSize = bufferSize;
			_cancellationToken = cancellationToken;
		}

		protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
		{
			var buffer = new Byte[_bufferSize];
			long totalBytesWritten = 0;
			// A seekable source is rewound, so a repeated serialization starts again from the
			// first byte.
			if (_content.CanSeek)
			{
				_content.Position = 0;
			}

			_progress?.Report(_oldProgressValue = 0);
			int bytesRead;
			while ((bytesRead = await _content.ReadAsync(buffer, 0, buffer.Length, _cancellationToken).ConfigureAwait(false)) != 0)
			{
				_cancellationToken.ThrowIfCancellationRequested();
				await stream.WriteAsync(buffer, 0, bytesRead, _cancellationToken).ConfigureAwait(false);
				totalBytesWritten += bytesRead;

				if (_progress != null)
				{
					// This is the percent of the source length copied so far, clamped to 0..100;
					// 40960 of 163840 bytes gives 25. Only changes are reported, so chunks that
					// stay within one percent send nothing.
					var currentProgress = Math.Max(0, Math.Min(100, (int)((double)totalBytesWritten / _content.Length * 100)));
					if (_oldProgressValue != currentProgress)
					{
						_progress.Report(_oldProgressValue = currentProgress);
					}
				}
			}

			_progress?.Report(_oldProgressValue = 100);
		}

		protected override bool TryComputeLength(out long length)
		{
			// Reports the source's full length, so the source stream must support Length.
			length = _content.Length;
			return true;
		}
	}

	public class SimpleFileUploader : ISimpleFileUploader, IDisposable
	{
		private readonly IFileProvider _fileProvider;
		private readonly HttpClient _httpClient;

		public SimpleFileUploader(IFileProvider fileProvider)
		{
			_fileProvider = fileProvider;
			// With no client timeout, a long upload ends only on completion, on failure or through
			// the cancellation token.
			_httpClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		}

		public async Task<TryResult<IDictionary<string, string>>> TryUploadFileAsync(
			string address,
			string fileName,
			IProgress<int> progress = null,
			IReadOnlyDictionary<string, string> headers = null,
			CancellationToken cancellationToken = default)
		{
			using var fileStream = _fileProvider.OpenRead(fileName);
			return await TryUploadFileInternalAsync(address, fileStream, progress, headers, cancellationToken).ConfigureAwait(false);
		}

		public async Task<TryResult<IDictionary<string, string>>> TryUploadFileAsync(
			string address,
			byte[] fileContent,
			IProgress<int> progress = null,
			IReadOnlyDictionary<string, string> headers = null,
			CancellationToken cancellationToken = default)
		{
			using var memoryStream = new MemoryStream(fileContent);
			return await TryUploadFileInternalAsync(address, memoryStream, progress, headers, cancellationToken).ConfigureAwait(false);
		}

		private async Task<TryResult<IDictionary<string, string>>> TryUploadFileInternalAsync(
			string address,
			Stream stream,
			IProgress<int> progress,
			IReadOnlyDictionary<string, string> headers,
			CancellationToken cancellationToken)
		{
			try
			{
				cancellationToken.ThrowIfCancellationRequested();

				using var content = new ProgressableStreamContent(stream, progress, 81920, cancellationToken);
				// Headers are added to the content's headers; an add that throws is caught below
				// and returned as a failure.
				headers?.ForEach(header => content.Headers.Add(header.Key, header.Value));

				using var response = await _httpClient.PutAsync(address, content, cancellationToken).ConfigureAwait(false);
				// An error status fails the upload.
				response.EnsureSuccessStatusCode();
				// Headers with several values are joined with ", ". Only response headers are
				// returned, not content headers.
				return response.Headers.ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
			}
			catch (Exception exception)
			{
				// When the token was cancelled, the error is wrapped in TaskCanceledException, so
				// callers see a cancellation rather than the underlying exception.
				var failedTryResult = !cancellationToken.IsCancellationRequested
					? exception.ToFailedTryResult()
					: new TaskCanceledException(null, exception).ToFailedTryResult();
				return (TryResult<IDictionary<string, string>>)failedTryResult;
			}
		}

		public void Dispose()
		{
			// The single HttpClient serves every upload from this instance and is released only
			// here.
			_httpClient.Dispose();
		}
	}
}
