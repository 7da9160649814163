/*
 * Runs archive work for the SevenZip library on the thread pool. Each public method creates a
 * TaskCompletionSource, queues a private worker with Task.Run and returns the source's task. The
 * worker opens its own SevenZipCompressor or SevenZipExtractor and sets the result. Any exception
 * is turned into a failed TryResult, so the returned task is not faulted by archive errors. The
 * native 7z.dll path is held in static state shared by all instances. It is set once per process
 * by the first constructor, before any instance method can run.
 */
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using SevenZip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Archives
{
    /// <summary>
    /// Instances keep only readonly services, so concurrent calls on one instance do not share
    /// per-call state.
    /// </summary>
    public class SevenZipArchiveExtractor : IArchiveExtractor
    {
        #region Construstors

        /// <summary>
        /// If setting the native library path throws, construction fails and no instance is
        /// created.
        /// </summary>
        public SevenZipArchiveExtractor(IFileProvider fileProvider,
                                        IPathProvider pathProvider,
                                        IDirectoryProvider directoryProvider)
        {
            _fileProvider = fileProvider;
            _pathProvider = pathProvider;
            _directoryProvider = directoryProvider;

            SetLibraryPath(pathProvider);
        }

        #endregion Construstors

        #region Services

        private readonly IFileProvider _fileProvider;
        private readonly IPathProvider _pathProvider;
        private readonly IDirectoryProvider _directoryProvider;

        #endregion Services

        #region Library Path Configuration

        /// <summary>
        /// Once this is true, later constructors return without taking the lock.
        /// </summary>
        private static bool IsLibraryPathSetted;
        private static readonly object SetLibraryPathLock = new object();

        /// <summary>
        /// Double-checked locking: the first test skips the lock on every later construction, and
        /// the second test inside the lock stops two racing constructors from both setting the
        /// path.
        /// </summary>
        private static void SetLibraryPath(IPathProvider pathProvider)
        {
            if (IsLibraryPathSetted)
                return;

            lock (SetLibraryPathLock)
            {
                if (IsLibraryPathSetted)
                    return;

                // The DLL is looked up in an x64 folder beside the entry assembly, so for a host
                // at C:\App\Host.exe the path becomes C:\App\x64\7z.dll; the flag is set only
                // after the call returns, so if it throws the next construction tries again.
                SevenZipBase.SetLibraryPath(pathProvider.Combine(pathProvider.GetDirectoryName(Assembly.GetEntryAssembly()?.Location).EmptyIfNull(), "x64\\7z.dll"));
                IsLibraryPathSetted = true;
            }
        }

        #endregion Library Path Configuration

        #region Compress

        /// <summary>
        /// Returns the path of a new temporary .7z file that holds every given file; the file is
        /// not deleted here, so the caller owns it. The token is only seen before the worker
        /// starts; once CompressArchive runs it is not checked.
        /// </summary>
        public Task<TryResult<string>> CompressAsync(IEnumerable<FileByPath> filesByPath,
                                                     IEnumerable<FileByContent> filesByContent,
                                                     CancellationToken cancellationToken = default)
        {
            var taskCompletionSource = new TaskCompletionSource<TryResult<string>>();

            // If the token is already cancelled the work never starts and the returned task ends
            // as cancelled.
            Task.Run(() =>
            {
                CompressArchive(filesByPath, filesByContent, taskCompletionSource);
            }, cancellationToken).ContinueWith(_ => taskCompletionSource.TrySetCanceled(), TaskContinuationOptions.OnlyOnCanceled);

            return taskCompletionSource.Task;
        }

        #region Methods

        /// <summary>
        /// A null sequence is skipped, so a caller can pass only files on disk or only in-memory
        /// content.
        /// </summary>
        private void CompressArchive(IEnumerable<FileByPath> filesByPath,
                                     IEnumerable<FileByContent> filesByContent,
                                     TaskCompletionSource<TryResult<string>> taskCompletionSource)
        {
            try
            {
                // The GUID in the name keeps concurrent compressions from writing to the same
                // temporary file.
                var tempArchivePath = _pathProvider.Combine(_pathProvider.GetTempPath(),
                                                            $"temp-model-{Guid.NewGuid()}.7z");

                var compressor = new SevenZipCompressor
                {
                    ArchiveFormat = OutArchiveFormat.SevenZip,
                    CompressionMethod = CompressionMethod.Lzma2,
                    CompressionLevel = CompressionLevel.Normal,
                    CompressionMode = CompressionMode.Create
                };

                // Keys become entry names inside the archive, so two files with the same
                // DestinationFileName make Add throw ArgumentException, which ends up as a failed
                // result.
                var streamDictionary = new Dictionary<string, Stream>();
                try
                {
                    // Source files are all opened before compression starts; if an OpenRead fails
                    // partway, the streams already added are still closed by the finally block.
                    filesByPath?.ForEach(file =>
                    {
                        streamDictionary.Add(file.DestinationFileName, _fileProvider.OpenRead(file.SourceFilePath));
                    });
                    filesByContent?.ForEach(file =>
                    {
                        // The MemoryStream wraps the caller's array without copying it.
                        streamDictionary.Add(file.DestinationFileName, new MemoryStream(file.SourceFileContent));
                    });

                    // The archive file is closed before the source streams are disposed, which
                    // happens when compression throws too.
                    using (var sourceFile = _fileProvider.Create(tempArchivePath))
                        compressor.CompressStreamDictionary(streamDictionary, sourceFile);
                }
                finally
                {
                    // Runs whether compression succeeded or not, so file handles on the sources
                    // are released before the task completes.
                    streamDictionary.Values.ForEach(stream => stream.Dispose());
                }

                // The string converts to a successful TryResult that holds the archive path.
                taskCompletionSource.SetResult(tempArchivePath);
            }
            catch (Exception ex)
            {
                // Any failure, such as a duplicate name or an unreadable source, completes the
                // task normally with a failed result and does not fault it.
                taskCompletionSource.SetResult(ex.ToFailedTryResult());
            }
        }

        #endregion Methods

        #endregion Compress

        #region Extract

        /// <summary>
        /// Writes every non-directory entry under destinationDirectory; a null or empty destination
        /// means the current working directory.
        /// </summary>
        public Task<TryResult<bool>> ExtractAsync(string archivePath,
                                                  string destinationDirectory,
                                                  IProgress<int> progress = null,
                                                  CancellationToken cancellationToken = default)
        {
            var taskCompletionSource = new TaskCompletionSource<TryResult<bool>>();

            Task.Run(() =>
            {
                ExtractArchive(archivePath, destinationDirectory, progress, taskCompletionSource);
            }, cancellationToken).ContinueWith(_ => taskCompletionSource.TrySetCanceled(), TaskContinuationOptions.OnlyOnCanceled);

            return taskCompletionSource.Task;
        }

        #region Methods

        private void ExtractArchive(string archivePath,
                                    string destinationDirectory,
                                    IProgress<int> progress,
                                    TaskCompletionSource<TryResult<bool>> taskCompletionSource)
        {
            try
            {
                // A full path with a trailing separator makes the later prefix test exact: without
                // the separator, C:\out would also match C:\outside\file.txt.
                var destinationFullPath = Path.GetFullPath(string.IsNullOrEmpty(destinationDirectory) ? "." : destinationDirectory);
                if (!destinationFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                    destinationFullPath += Path.DirectorySeparatorChar;

                using (var archiveExtractor = new SevenZipExtractor(archivePath))
                {
                    var currentFilesCount = 0;
                    // Counted once so progress can be given as a percentage; with zero files the
                    // loop body never runs, so the division below never sees a zero count.
                    var totalFilesCount = archiveExtractor.ArchiveFileData.Count(archiveFileInfo => !archiveFileInfo.IsDirectory);

                    foreach (var archiveFileInfo in archiveExtractor.ArchiveFileData.Where(archiveFileInfo => !archiveFileInfo.IsDirectory))
                    {
                        // Reported before each file with integer division: for 4 files the values
                        // are 0, 25, 50 and 75.
                        progress?.Report(currentFilesCount * 100 / totalFilesCount);
                        var filePath = _pathProvider.Combine(destinationFullPath, archiveFileInfo.FileName);
                        // Rejects an entry whose name climbs out of the destination, such as
                        // ..\x.txt, before anything is written for it; files extracted earlier
                        // stay on disk and the whole call returns a failed result.
                        if (!Path.GetFullPath(filePath).StartsWith(destinationFullPath, StringComparison.OrdinalIgnoreCase))
                            throw new IOException($"Archive entry '{archiveFileInfo.FileName}' is outside of the destination directory.");
                        var directoryPath = _pathProvider.GetDirectoryName(filePath);
                        // Directory entries are skipped above, so each file's parent folder is
                        // created here from the file's own path.
                        _directoryProvider.CreateDirectoryIfMissing(directoryPath);
                        // Each entry is extracted by name into its own file stream, which is
                        // closed before the next entry starts.
                        using (var destinationFile = _fileProvider.Create(filePath))
                            archiveExtractor.ExtractFile(archiveFileInfo.FileName, destinationFile);
                        currentFilesCount++;
                    }
                }

                // Reached only after every file has been written.
                taskCompletionSource.SetResult(true.ToTryResult());
            }
            catch (Exception ex)
            {
                taskCompletionSource.SetResult(ex.ToFailedTryResult());
            }
        }

        #endregion Methods

        #endregion Extract

        #region Check Archive

        /// <summary>
        /// The library's test result becomes the value; an archive that cannot be opened gives a
        /// failed result instead.
        /// </summary>
        public Task<TryResult<bool>> CheckAsync(string archivePath, CancellationToken cancellationToken = default)
        {
            var taskCompletionSource = new TaskCompletionSource<TryResult<bool>>();

            Task.Run(() =>
            {
                CheckAsync(archivePath, taskCompletionSource);
            }, cancellationToken).ContinueWith(_ => taskCompletionSource.TrySetCanceled(), TaskContinuationOptions.OnlyOnCanceled);

            return taskCompletionSource.Task;
        }

        #region Methods

        /// <summary>
        /// Static because it needs none of the injected services.
        /// </summary>
        private static void CheckAsync(string archivePath, TaskCompletionSource<TryResult<bool>> taskCompletionSource)
        {
            try
            {
                using (var archiveExtractor = new SevenZipExtractor(archivePath))
                {
                    taskCompletionSource.SetResult(archiveExtractor.Check());
                }
            }
            catch (Exception ex)
            {
                taskCompletionSource.SetResult(ex.ToFailedTryResult());
            }
        }

        #endregion Methods

        #endregion Check Archive

        #region GetFileNames

        /// <summary>
        /// When the worker is not cancelled, the continuation task itself ends cancelled, and that
        /// task is passed to FireAndForgetSafeAsync so it is not simply dropped.
        /// </summary>
        public Task<TryResult<string[]>> GetFileNamesAsync(string archivePath, CancellationToken cancellationToken = default)
        {
            var taskCompletionSource = new TaskCompletionSource<TryResult<string[]>>();

            Task.Run(() =>
            {
                GetFileNames(archivePath, taskCompletionSource);
            }, cancellationToken).ContinueWith(_ => taskCompletionSource.TrySetCanceled(), TaskContinuationOptions.OnlyOnCanceled)
            .FireAndForgetSafeAsync();

            return taskCompletionSource.Task;
        }

        #region Methods

        private static void GetFileNames(string archivePath,
                                         TaskCompletionSource<TryResult<string[]>> taskCompletionSource)
        {
            try
            {
                using (var archiveExtractor = new SevenZipExtractor(archivePath))
                {
                    // The names are copied into an array while the extractor is still open, so the
                    // result does not depend on the disposed archive.
                    taskCompletionSource.SetResult(archiveExtractor.ArchiveFileNames.ToArray());
                }
            }
            catch (Exception ex)
            {
                taskCompletionSource.SetResult(ex.ToFailedTryResult());
            }
        }

        #endregion Methods

        #endregion GetFileNames

        #region GetFileContent

        public Task<TryResult<byte[]>> GetFileContentAsync(string archivePath, string archiveFileName, CancellationToken cancellationToken = default)
        {
            var taskCompletionSource = new TaskCompletionSource<TryResult<byte[]>>();

            Task.Run(() =>
            {
                // The identity converter returns the extracted bytes unchanged.
                GetContentAsync<byte[]>(archivePath, archiveFileName, taskCompletionSource, b => b);
            }, cancellationToken).ContinueWith(_ => taskCompletionSource.TrySetCanceled(), TaskContinuationOptions.OnlyOnCanceled)
            .FireAndForgetSafeAsync();

            return taskCompletionSource.Task;
        }

        public Task<TryResult<string>> GetFileContentAsync(string archivePath, string archiveFileName, Encoding encoding, CancellationToken cancellationToken = default)
        {
            var taskCompletionSource = new TaskCompletionSource<TryResult<string>>();

            Task.Run(() =>
            {
                // A null encoding falls back to UTF-8; decoding runs inside the worker's try, so a
                // decoding error becomes a failed result.
                GetContentAsync(archivePath, archiveFileName, taskCompletionSource, b => (encoding ?? Encoding.UTF8).GetString(b));
            }, cancellationToken).ContinueWith(_ => taskCompletionSource.TrySetCanceled(), TaskContinuationOptions.OnlyOnCanceled)
            .FireAndForgetSafeAsync();

            return taskCompletionSource.Task;
        }

        #region Methods

        /// <summary>
        /// Shared by both GetFileContentAsync overloads, which differ only in getResult. The whole
        /// entry is held in memory before it is converted, so memory use grows with the entry's
        /// unpacked size.
        /// </summary>
        private static void GetContentAsync<TResult>(string archivePath, string archiveFileName, TaskCompletionSource<TryResult<TResult>> taskCompletionSource, Func<byte[], TResult> getResult)
        {
            try
            {
                using (var archiveExtractor = new SevenZipExtractor(archivePath))
                using (var memoryStream = new MemoryStream())
                {
                    archiveExtractor.ExtractFile(archiveFileName, memoryStream);
                    // ToArray copies the buffer, so the array passed to getResult stays valid
                    // after the stream is disposed.
                    taskCompletionSource.SetResult(getResult(memoryStream.ToArray()));
                }
            }
            catch (Exception ex)
            {
                taskCompletionSource.SetResult(ex.ToFailedTryResult());
            }
        }

        #endregion Methods

        #endregion GetFileContent
    }
}
