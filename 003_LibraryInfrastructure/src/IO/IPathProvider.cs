/*
 * Contract for path work: combining and splitting paths, temp and local app-data locations,
 * invalid-character lists and their removal, and asynchronous cleanup of the temp area.
 */
namespace Library.Infrastructure.IO
{
    using System.Threading.Tasks;

    public interface IPathProvider
    {
        string Combine(params string[] paths);

        string GetFileName(string path);

        string GetFileNameWithoutExtension(string path);

        string GetExtension(string path);

        string GetDirectoryName(string path);

        string ChangeExtension(string filename, string extension);

        string GetTempPath();

        string GetTempFileName();

        char[] GetInvalidPathChars();

        char[] GetInvalidFileNameChars();

        string GetLocalAppDataPath();

        string GetLocalAppDataWithFolderPath();

        /// <returns>filename without invalid chars</returns>
        string RemoveInvalidPathChars(string path);

        /// <returns>filename without invalid chars</returns>
        string RemoveInvalidFileNameChars(string filename);

        /// <summary>
        /// Returns a Task, so clearing the temp area can run without blocking the caller.
        /// </summary>
        Task CleanTempAsync();
    }
}
