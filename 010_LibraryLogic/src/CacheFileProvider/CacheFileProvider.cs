/*
 * Deletes cached image files beneath the app's cache folder. The folder comes from
 * ICacheFolderProvider, and all file-system access goes through the injected path, directory and
 * file providers. RemoveImagesInCacheAsync stops quietly when the folder can't be obtained or has
 * no Cache subfolder; otherwise it queues the deletion on the thread pool.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Library.Data.CacheFolderProvider;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Services.Helpers;

namespace Library.Logic.CacheFileProvider
{
    /// <seealso cref="CacheFileProvider.ICacheFileProvider" />
    public class CacheFileProvider : ICacheFileProvider
    {
        private readonly IFileProvider _fileProvider;
        private readonly IPathProvider _pathProvider;
        private readonly IDirectoryProvider _directoryProvider;
        private readonly ICacheFolderProvider _cacheFolderProvider;

        public CacheFileProvider(IFileProvider fileProvider, IPathProvider pathProvider, IDirectoryProvider directoryProvider, ICacheFolderProvider cacheFolderProvider)
        {
            _fileProvider = fileProvider;
            _pathProvider = pathProvider;
            _directoryProvider = directoryProvider;
            _cacheFolderProvider = cacheFolderProvider;
        }

        public async Task RemoveImagesInCacheAsync()
        {
            // A faulted result ends the method without error, so callers can't tell a missing
            // folder from a finished run.
            TryResult<string> getCacheFolderResult = await _cacheFolderProvider.GetFolderAsync().ConfigureAwait(false);
            if (getCacheFolderResult.IsFaulted)
            {
                return;
            }

            var cachePath = _pathProvider.Combine(getCacheFolderResult.Value, "Cache");
            if (!_directoryProvider.Exists(cachePath))
            {
                return;
            }

            // This task is not awaited: the method's task completes once the work is queued,
            // before any file is deleted, and failures inside it never reach the caller.
            Task.Run(() =>
                {
#pragma warning disable S4456 // Parameter validation in yielding methods should be wrapped
                    // Only files directly inside each item's Images folder are considered; for
                    // example Cache/A/Images/x.png is checked, but Cache/A/Images/old/y.png and
                    // Cache/A/x.png are not.
                    _directoryProvider.GetDirectories(cachePath, "*", SearchOption.TopDirectoryOnly)
                                      .Select(itemPath =>
                                       {
                                           var imagesDirectory = _pathProvider.Combine(itemPath, "Images");
                                           return _directoryProvider.Exists(imagesDirectory)
                                               ? _directoryProvider.GetFiles(imagesDirectory, "*", SearchOption.TopDirectoryOnly)
                                               : Array.Empty<string>();
                                       })
                                      .SelectMany(itemsFiles => itemsFiles)
                                      .Where(itemsFile => ImageHelper.IsImage(_pathProvider, itemsFile))
                                      .ForEach(filePath =>
                                       {
                                           // Each delete is wrapped in its own
                                           // ActionHelper.SafeCall, and ForEach is what drives the
                                           // lazy Select/Where chain, so without it nothing would
                                           // run.
                                           ActionHelper.SafeCall(() => _fileProvider.Delete(filePath));
                                       });
#pragma warning restore S4456 // Parameter validation in yielding methods should be wrapped
                });
        }
    }
}
