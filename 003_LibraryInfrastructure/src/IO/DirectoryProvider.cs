/*
 * Wraps directory work on top of Pri.LongPath. Through the using aliases, its Directory, File,
 * Path and DirectoryInfo replace the System.IO ones, while DriveInfo and SearchOption still come
 * from System.IO. Move and the copy methods return a TryResult on failure instead of throwing, and
 * Delete and DeleteAllFiles hand their work to ActionHelper.SafeCall. CopyDirectoriesAndFilesAsync
 * runs two passes on the thread pool: CopyDirectories first builds the whole destination tree,
 * then CopyFiles fills it, with one progress counter running across both passes.
 */
using System;
using Library.Infrastructure.Extensions;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Directory = Pri.LongPath.Directory;
using DirectoryInfo = Pri.LongPath.DirectoryInfo;
using File = Pri.LongPath.File;
using Path = Pri.LongPath.Path;

namespace Library.Infrastructure.IO
{
    /// <summary> Операции с директориями </summary>
    public class DirectoryProvider : IDirectoryProvider
    {
        /// <summary>
        /// Байт в Гб
        /// </summary>
        private const long BytesInGigabyte = 1024L * 1024L * 1024L;

        /// <summary>
        /// Directory.Exists
        /// </summary>
        public bool Exists(string path) {
            return path.IsSignificant() && Directory.Exists(path);
        }

        /// <summary>
        /// Перемещает директорию
        /// </summary>
        public TryResult Move(string sourcePath, string destinationPath) {
            try
            {
                if (!Exists(sourcePath))
                    return new DirectoryNotFoundException("Not found directory by path " + sourcePath).ToFailedTryResult();

                // Creates the destination's parent before the move; Directory.Move fails if the
                // destination itself already exists.
                CreateDirectoryIfMissing(Path.GetDirectoryName(destinationPath));
                Directory.Move(sourcePath, destinationPath);

                return TryResult.Success;
            }
            catch (Exception ex) {

                // Any exception from creating the parent or from the move itself is returned as a
                // failed result, so callers never see it thrown.
                return ex.ToFailedTryResult();                
            }
        }

        /// <summary>
        /// Удаляет папку, если она существует
        /// </summary>
        public void Delete(string path, bool recursive = true) {
            if (Exists(path))
                ActionHelper.SafeCall(() => Directory.Delete(path, recursive));
        }

        /// <summary> Рекурсивно удалить все файлы внутри папки </summary>
        public void DeleteAllFiles(string path) {
            if (!Directory.Exists(path))
                return;

            // Each level of recursion runs inside its own SafeCall: this folder's files are
            // removed first, then each subfolder is walked the same way. Only files are removed,
            // and the folder tree itself stays in place.
            ActionHelper.SafeCall(() => {
                foreach (var file in Directory.GetFiles(path))
                    File.Delete(file);

                foreach (var subDir in Directory.GetDirectories(path))
                    DeleteAllFiles(subDir);
            });
        }

        /// <summary>
        /// Создает директорию, если она отсутствует по пути path
        /// </summary>
        public void CreateDirectoryIfMissing(string path) {
            // Does nothing when the path fails IsSignificant or the folder already exists, which
            // lets Move pass whatever GetDirectoryName returns.
            if (path.IsSignificant() && !Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Получить размер папки в байтах
        /// </summary>
        /// <remarks>
        /// Синхронный
        /// </remarks>
        public long GetSize(string path) {
            if (!Directory.Exists(path))
                return 0;

            // Sums the lengths of every file in the whole subtree, read synchronously. A missing
            // folder gives 0 instead of an exception.
            return new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories).Sum(fileInfo => fileInfo.Length);
        }

        /// <summary>
        /// Размер папки (Ghb)
        /// </summary>
        public double GetSizeGb(string path) {
            // Divides by 1024^3, so 1610612736 bytes gives 1.5.
            return GetSize(path) / (double) BytesInGigabyte;
        }

        /// <summary>
        /// Доступный размер диска (Gb)
        /// </summary>
        public double AvailableFreeSpaceGb(string diskPath) {
            // Takes the root of the path, for example C:\ from C:\data\file.txt, and measures the
            // drive it names. A blank root returns 0 before any DriveInfo is built.
            var driveLetter = Path.GetPathRoot(diskPath);
            if (driveLetter.IsNullOrWhiteSpace())
                return 0;

            var driveInfo = new DriveInfo(driveLetter);

            return driveInfo.AvailableFreeSpace / (double) BytesInGigabyte;
        }

        /// <summary>
        /// Получить <see cref="T:Pri.LongPath.DirectoryInfo" /> для path
        /// </summary>
        public DirectoryInfo GetDirectoryInfo(string path) {
            return new DirectoryInfo(path);
        }

        public bool TryFindFolder(string path, out string folder) {
            // folder is set to the path itself when it exists and to null otherwise, and the
            // return value mirrors that.
            folder = Exists(path) ? path : null;
            return folder != null;
        }

        public IEnumerable<string> FindFiles(string folder, bool recursive) {
            return GetFiles(folder, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        /// <summary> Получить все файлы в папке </summary>
        public string[] GetFiles(string directoryPath, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly) {
            return Directory.GetFiles(directoryPath, searchPattern, searchOption);
        }

        /// <summary> Получить все подпапки в папке </summary>
        public string[] GetDirectories(string directoryPath, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly) {
            return Directory.GetDirectories(directoryPath, searchPattern, searchOption);
        }

        /// <summary>
        /// Копирует директории и файлы в директорию
        /// </summary>
        public async Task<TryResult> CopyDirectoriesAndFilesAsync(string sourceDirectoryPath
            , string destinationDirectoryPath
            , bool ignoreErrors = false
            , IProgress<int> progress = null) {
            
            // The file pass starts only after the folder pass has finished, because File.Copy
            // needs the destination folders to exist already.
            var directoriesCopyResult = await Task.Run(() => CopyDirectories(sourceDirectoryPath, destinationDirectoryPath, ignoreErrors, progress, 0)).ConfigureAwait(false);
            var (copyDirectoriesTryResult, directoriesCount) = directoriesCopyResult;

            if (copyDirectoriesTryResult.IsFaulted)
                return copyDirectoriesTryResult.ChangePayload();

            // The folder count becomes the file pass's first progress index, so with 3 folders and
            // 5 files the progress values are 0, 1, 2 and then 3 through 7.
            var filesCopyResult = await Task.Run(() => CopyFiles(sourceDirectoryPath, destinationDirectoryPath, ignoreErrors, progress, directoriesCount)).ConfigureAwait(false);
            if (filesCopyResult.IsFaulted)
                return filesCopyResult.ChangePayload();

            return TryResult.Success;
        }

        private static (TryResult copyDirectoriesTryResult, int directoriesCount) CopyDirectories(string sourceDirectoryPath
            , string destinationDirectoryPath
            , bool ignoreErrors
            , IProgress<int> progress
            , int startProgressIndex) {

            var allDirectories = Directory.GetDirectories(sourceDirectoryPath, "*", SearchOption.AllDirectories);
            Directory.CreateDirectory(destinationDirectoryPath);

            foreach (var directory in allDirectories) {
                try
                {
                    // Only the leading source path is swapped for the destination.
                    Directory.CreateDirectory(destinationDirectoryPath + directory.Substring(sourceDirectoryPath.Length));
                }
                catch (Exception ex)
                {
                    // With ignoreErrors set, the failing folder is skipped but still counted in
                    // progress. Otherwise the first failure ends the pass with a zero count.
                    if (!ignoreErrors)
                        return (ex.ToFailedTryResult(), 0);
                }

                // Reports the index before incrementing it, so each value is the zero-based
                // position of the item just handled.
                progress?.Report(startProgressIndex++);
            }

            // Returns the number of source folders found, not the number created, so the file
            // pass's progress offset is the same whether or not errors were ignored.
            return (TryResult.Success, allDirectories.Length);
        }

        private static TryResult CopyFiles(string sourceDirectoryPath
            , string destinationDirectoryPath
            , bool ignoreErrors
            , IProgress<int> progress
            , int startProgressIndex) {

            var allFiles = Directory.GetFiles(sourceDirectoryPath, "*", SearchOption.AllDirectories);

            foreach (var file in allFiles) {
                try
                {
                    // Rebases each path onto the destination: source C:\src, destination D:\dst
                    // and file C:\src\a\x.txt give D:\dst\a\x.txt. An existing target file is
                    // replaced.
                    File.Copy(file, destinationDirectoryPath + file.Substring(sourceDirectoryPath.Length), overwrite: true);
                }
                catch (Exception ex)
                {
                    // When ignoreErrors is set, a failed file, such as one whose folder could not
                    // be created, is skipped and the remaining files are still copied.
                    if (!ignoreErrors)
                        return ex.ToFailedTryResult();
                }

                progress?.Report(startProgressIndex++);
            }

            return TryResult.Success;
        }
    }
}
