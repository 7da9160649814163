// Stand-in for the Pri.LongPath package (not served here): the members this project calls,
// handing on to System.IO, whose paths have no length limit on Mono.
using System.IO;
using System.Text;

namespace Pri.LongPath
{
    /// <summary>
    /// FileInfo and DirectoryInfo each wrap one System.IO object, and their GetFiles and
    /// GetDirectories build a new wrapper from the full name of each item found. Since every call
    /// goes straight to System.IO, a path gets whatever length limit System.IO has on the running
    /// platform, whereas the package itself works around the Windows path length limit.
    /// </summary>
    public static class File
    {
        public static bool Exists(string path) => System.IO.File.Exists(path);
        public static void Move(string source, string destination) => System.IO.File.Move(source, destination);
        public static void Copy(string source, string destination, bool overwrite) => System.IO.File.Copy(source, destination, overwrite);
        public static void Delete(string path) => System.IO.File.Delete(path);
        public static DateTime GetLastWriteTime(string path) => System.IO.File.GetLastWriteTime(path);
        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share) => System.IO.File.Open(path, mode, access, share);
        public static FileStream OpenRead(string path) => System.IO.File.OpenRead(path);
        public static FileStream OpenWrite(string path) => System.IO.File.OpenWrite(path);
        public static FileStream Create(string path, int bufferSize, FileOptions options) => System.IO.File.Create(path, bufferSize, options);
        public static StreamWriter AppendText(string path) => System.IO.File.AppendText(path);
        public static string ReadAllText(string path, Encoding encoding) => System.IO.File.ReadAllText(path, encoding);
        public static void WriteAllText(string path, string contents, Encoding encoding) => System.IO.File.WriteAllText(path, contents, encoding);
        public static byte[] ReadAllBytes(string path) => System.IO.File.ReadAllBytes(path);
        public static void WriteAllBytes(string path, byte[] bytes) => System.IO.File.WriteAllBytes(path, bytes);
        public static string[] ReadAllLines(string path, Encoding encoding) => System.IO.File.ReadAllLines(path, encoding);
        public static void WriteAllLines(string path, string[] contents, Encoding encoding) => System.IO.File.WriteAllLines(path, contents, encoding);
    }

    public static class Directory
    {
        public static bool Exists(string path) => System.IO.Directory.Exists(path);
        public static void Move(string source, string destination) => System.IO.Directory.Move(source, destination);
        public static void Delete(string path, bool recursive) => System.IO.Directory.Delete(path, recursive);
        public static string[] GetFiles(string path) => System.IO.Directory.GetFiles(path);
        public static string[] GetFiles(string path, string pattern, SearchOption option) => System.IO.Directory.GetFiles(path, pattern, option);
        public static string[] GetDirectories(string path) => System.IO.Directory.GetDirectories(path);
        public static string[] GetDirectories(string path, string pattern, SearchOption option) => System.IO.Directory.GetDirectories(path, pattern, option);
        public static System.IO.DirectoryInfo CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);
    }

    public static class Path
    {
        public static string Combine(params string[] paths) => System.IO.Path.Combine(paths);
        public static string GetFileName(string path) => System.IO.Path.GetFileName(path);
        public static string GetFileNameWithoutExtension(string path) => System.IO.Path.GetFileNameWithoutExtension(path);
        public static string GetExtension(string path) => System.IO.Path.GetExtension(path);
        public static string GetDirectoryName(string path) => System.IO.Path.GetDirectoryName(path);
        public static string ChangeExtension(string path, string extension) => System.IO.Path.ChangeExtension(path, extension);
        public static string GetTempPath() => System.IO.Path.GetTempPath();
        public static char[] GetInvalidPathChars() => System.IO.Path.GetInvalidPathChars();
        public static char[] GetInvalidFileNameChars() => System.IO.Path.GetInvalidFileNameChars();
        public static string GetPathRoot(string path) => System.IO.Path.GetPathRoot(path);
    }

    public class FileInfo
    {
        private readonly System.IO.FileInfo _info;

        public FileInfo(string fileName) => _info = new System.IO.FileInfo(fileName);

        public string FullName => _info.FullName;
        public long Length => _info.Length;
        public void Delete() => _info.Delete();
    }

    public class DirectoryInfo
    {
        private readonly System.IO.DirectoryInfo _info;

        public DirectoryInfo(string path) => _info = new System.IO.DirectoryInfo(path);

        public FileInfo[] GetFiles() => GetFiles("*", SearchOption.TopDirectoryOnly);
        public FileInfo[] GetFiles(string pattern, SearchOption option) => _info.GetFiles(pattern, option).Select(file => new FileInfo(file.FullName)).ToArray();
        public DirectoryInfo[] GetDirectories() => _info.GetDirectories().Select(directory => new DirectoryInfo(directory.FullName)).ToArray();
        public void Delete(bool recursive) => _info.Delete(recursive);
    }
}
