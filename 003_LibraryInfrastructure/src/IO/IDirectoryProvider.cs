/*
 * Contract for directory work: existence checks, moving, deleting, creating, size and free-space
 * queries, listing files and folders, and recursive copying. DirectoryInfo here is the
 * Pri.LongPath type chosen by the using alias, not the System.IO one.
 */
namespace Library.Infrastructure.IO
{
    using System.IO;
    using DirectoryInfo = Pri.LongPath.DirectoryInfo;
    using System;
    using System.Threading.Tasks;

    public interface IDirectoryProvider
    {
        bool Exists(string path);

        /// <summary>
        /// Move returns a TryResult for the caller to check, while Delete and DeleteAllFiles return
        /// nothing.
        /// </summary>
        TryResult Move(string sourcePath, string destinationPath);

        void Delete(string path, bool recursive = true);

        void DeleteAllFiles(string path);

        void CreateDirectoryIfMissing(string path);

        long GetSize(string path);
        
        double GetSizeGb(string path);
        
        double AvailableFreeSpaceGb(string diskPath);

        DirectoryInfo GetDirectoryInfo(string path);

        /// <summary>
        /// Gives the folder back when it exists; a blank or missing path gives false.
        /// </summary>
        bool TryFindFolder(string path, out string folder);

        IEnumerable<string> FindFiles(string folder, bool recursive);

        string[] GetFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);

        string[] GetDirectories(string directoryPath, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly);

        /// <summary>
        /// Copies asynchronously and reports the outcome as a TryResult; ignoreErrors and an int
        /// progress reporter are optional.
        /// </summary>
        Task<TryResult> CopyDirectoriesAndFilesAsync(
            string sourceDirectoryPath,
            string destinationDirectoryPath,
            bool ignoreErrors = false,
            IProgress<int> progress = null);
    }
}
