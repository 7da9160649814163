/*
 * Contract for file work: existence checks, move and copy with TryResult outcomes, deletion,
 * timestamps, opening and creating streams, whole-file text, byte and line reads and writes, and
 * file info. FileInfo here is the Pri.LongPath type chosen by the using alias.
 */
namespace Library.Infrastructure.IO
{
    using System;
    using System.IO;
    using FileInfo = Pri.LongPath.FileInfo;
    using System.Text;

    public interface IFileProvider
    {
        bool Exists(string path);

        TryResult Move(string sourcePath, string destinationPath);

        TryResult Copy(string sourcePath, string destinationPath);

        void Delete(string path);

        DateTime GetLastWriteTime(string path);

        /// <summary>
        /// access may be left null; share defaults to FileShare.None, which gives no sharing with
        /// other opens while the stream is open.
        /// </summary>
        FileStream Open(string path, FileMode mode, FileAccess? access = null, FileShare share = FileShare.None);

        FileStream OpenRead(string path);

        FileStream OpenWrite(string path);

        FileStream Create(string path, int bufferSize = 4096, FileOptions options = FileOptions.None);

        StreamWriter AppendText(string path);

        string ReadAllText(string path, Encoding? encoding = null);

        void WriteAllText(string path, string contents, Encoding? encoding = null);

        byte[] ReadAllBytes(string path);

        void WriteAllBytes(string path, byte[] bytes);

        string[] ReadAllLines(string path, Encoding? encoding = null);

        void WriteAllLines(string path, string[] contents, Encoding? encoding = null);

        FileInfo GetFileInfo(string fileName);
    }
}
