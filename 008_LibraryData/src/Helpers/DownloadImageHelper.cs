/*
 * Downloads an image through a delegate supplied by the caller into a temp file and checks that
 * the content is an image. It then picks an extension from the Content-Type header and moves the
 * file to the requested path plus that extension. Up to three attempts are made: download faults,
 * validator faults and non-image content are retried, while a 404 or a missing or unknown
 * Content-Type stops the loop. The temp file is deleted at the end, and the result holds either
 * the final path or the last recorded exception.
 */
using Library.Api.Abstract;
using Library.Data.ImageValidator;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Services.Helpers;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace Library.Data.Helpers
{
    public static class DownloadImageHelper
    {
        /// <summary>
        /// Not more than 3.
        /// </summary>
        private const int MaxDownloadAttempts = 3;

        /// <summary>
        /// Downloads an image file.
        /// </summary>
        /// <returns>
        /// File path with extension.
        /// </returns>
        public static async Task<TryResult<string>> DownloadImageAsync(IFileProvider fileProvider, IPathProvider pathProvider, IImageValidator imageValidator, Func<string, Task<TryResult<IDictionary<string, string>>>> downloadImageAsync, string filePathWithoutExtension)
        {
            string tempFileName = pathProvider.GetTempFileName();
            string filePath = null;
            Exception exception = null;

            // Every attempt reuses the same temp file name, so each download writes to the same
            // path as the one before it.
            for (int attempts = 1; attempts <= MaxDownloadAttempts; attempts++)
            {
                TryResult<IDictionary<string, string>> downloadResult = await downloadImageAsync(tempFileName).ConfigureAwait(false);
                if (downloadResult.IsFaulted)
                {
                    exception = downloadResult.Exception;
                    // A 404 ends the loop at once, because a repeated request would ask for the
                    // same missing resource.
                    if (exception is SendRequestException sendRequestException && sendRequestException.StatusCode == HttpStatusCode.NotFound)
                    {
                        break;
                    }

                    continue;
                }

                TryResult<bool> validateResult = await imageValidator.CheckContentForImageAsync(tempFileName).ConfigureAwait(false);
                if (validateResult.IsFaulted)
                {
                    exception = validateResult.Exception;
                    continue;
                }

                if (validateResult.Value == false)
                {
                    exception = new InvalidOperationException("Downloaded file is not an image");
                    continue;
                }

                // Header and extension failures break instead of continuing, so no further
                // download attempt is made for them.
                if (downloadResult.Value.TryGetValue("Content-Type", out string contentType) == false)
                {
                    exception = new InvalidOperationException("Missing Content-Type header in download image result");
                    break;
                }

                if (ImageHelper.TryGetExtension(contentType, out string extension) == false)
                {
                    exception = new InvalidOperationException($"Unknown Content-Type={contentType} header in download image result");
                    break;
                }

                filePath = filePathWithoutExtension + extension;
                // Any file already at the target path is removed first, so an earlier image with
                // the same extension is replaced.
                fileProvider.Delete(filePath);
                fileProvider.Move(tempFileName, filePath);

                // The exception is cleared here because a failed earlier attempt may have set it.
                // Leaving it set would turn this success into a failed result.
                exception = null;
                break;
            }

            fileProvider.Delete(tempFileName);
            // The path string becomes the success value. For example, if all three attempts return
            // non-image content, the result fails with the "not an image" exception from the third
            // attempt.
            return exception != null ? exception.ToFailedTryResult<string>() : filePath;
        }
    }
}
