/*
 * Wraps Pri.LongPath file calls behind IFileProvider, mostly passing arguments straight through.
 * Move and Copy first check the source, then ask the injected IDirectoryProvider to create the
 * destination's parent folder, and return a TryResult instead of throwing. The text methods use
 * UTF-8 when no encoding is given, and Open picks a default access from the mode.
 */
using System;
using System.IO;
using System.Text;
using Library.Infrastructure.Extensions;
using Pri.LongPath;

namespace Library.Infrastructure.IO
{
    /// <summary> Провайдер работы с файлами </summary>
    public class FileProvider : IFileProvider
    {
        /// <summary>
        /// Used only by Move and Copy, to create missing destination folders.
        /// </summary>
        private readonly IDirectoryProvider _directoryProvider;

        public FileProvider(IDirectoryProvider directoryProvider) {
            _directoryProvider = directoryProvider;
        }

        /// <summary>
        /// File.Exists
        /// </summary>
        public bool Exists(string path) {
            // As with the directory check, a path that fails IsSignificant counts as absent
            // without the disk being touched.
            return path.IsSignificant() && Pri.LongPath.File.Exists(path);
        }

        /// <summary>
        /// Перемещает файл по пути sourcePath в еще несуществующий путь destinationPath
        /// </summary>
        public TryResult Move(string sourcePath, string destinationPath) {
            try
            {
                if (!Exists(sourcePath))
                    return new FileNotFoundException("Not found file by path " + sourcePath).ToFailedTryResult();

                _directoryProvider.CreateDirectoryIfMissing(Pri.LongPath.Path.GetDirectoryName(destinationPath));
                // Unlike Copy, this does not overwrite: File.Move throws when the destination
                // exists, and the catch below turns that into a failed result.
                Pri.LongPath.File.Move(sourcePath, destinationPath);

                return TryResult.Success;
            }
            catch (Exception ex) {

                // Failures from folder creation or from the move, such as access denied, come back
                // as a failed result instead of an exception.
                return ex.ToFailedTryResult();                
            }
        }

        /// <summary>
        /// Копирует файл из sourcePath в destinationPath
        /// </summary>
        public TryResult Copy(string sourcePath, string destinationPath) {

            try
            {
                if (!Exists(sourcePath))
                    return new FileNotFoundException("Not found file by path " + sourcePath).ToFailedTryResult();

                _directoryProvider.CreateDirectoryIfMissing(Pri.LongPath.Path.GetDirectoryName(destinationPath));
                // overwrite is true, so an existing destination file is replaced rather than
                // reported as a failure.
                Pri.LongPath.File.Copy(sourcePath, destinationPath, overwrite: true);

                return TryResult.Success;
            }
            catch (Exception ex) {

                return ex.ToFailedTryResult();
            }
        }

        /// <summary>
        /// File.Delete
        /// </summary>
        public void Delete(string path) {
            // The deletion is handed to ActionHelper.SafeCall, and this method itself reports no
            // result.
            ActionHelper.SafeCall(() => Pri.LongPath.File.Delete(path));
        }

        /// <summary>
        /// File.GetLastWriteTime
        /// </summary>
        public DateTime GetLastWriteTime(string path) {
            return Pri.LongPath.File.GetLastWriteTime(path);
        }

        /// <summary>
        /// File.Open
        /// </summary>
        public FileStream Open(string path, FileMode mode, FileAccess? access = null, FileShare share = FileShare.None) {
            // Without an explicit access, Append gets Write because FileStream rejects Append
            // combined with read access. Every other mode gets ReadWrite, so Open(path,
            // FileMode.Open) opens for both reading and writing.
            return Pri.LongPath.File.Open(path, mode, access ?? (mode == FileMode.Append ? FileAccess.Write : FileAccess.ReadWrite), share);
        }

        /// <summary>
        /// File.OpenRead
        /// </summary>
        public FileStream OpenRead(string path) {
            return Pri.LongPath.File.OpenRead(path);
        }

        /// <summary>
        /// File.OpenWrite
        /// </summary>
        public FileStream OpenWrite(string path) {
            return Pri.LongPath.File.OpenWrite(path);
        }

        /// <summary>
        /// File.Create
        /// </summary>
        public FileStream Create(string path, int bufferSize = 4096, FileOptions options = FileOptions.None) {
            return Pri.LongPath.File.Create(path, bufferSize, options);
        }

        /// <summary>
        /// File.AppendText
        /// </summary>
        public StreamWriter AppendText(string path) {
            return Pri.LongPath.File.AppendText(path);
        }

        /// <summary>
        /// File.ReadAllText
        /// </summary>
        public string ReadAllText(string path, Encoding encoding = null) {
            // Defaults to UTF-8 when no encoding is passed. The write and line methods below use
            // the same default, so text written and read through this class shares one encoding.
            return Pri.LongPath.File.ReadAllText(path, encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// File.WriteAllText
        /// </summary>
        public void WriteAllText(string path, string contents, Encoding encoding = null) {
            Pri.LongPath.File.WriteAllText(path, contents, encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// File.ReadAllBytes
        /// </summary>
        public byte[] ReadAllBytes(string path) {
            return Pri.LongPath.File.ReadAllBytes(path);
        }

        /// <summary>
        /// File.WriteAllBytes
        /// </summary>
        public void WriteAllBytes(string path, byte[] bytes) {
            Pri.LongPath.File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// File.ReadAllLines
        /// </summary>
        public string[] ReadAllLines(string path, Encoding encoding = null) {
            return Pri.LongPath.File.ReadAllLines(path, encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// File.WriteAllLines
        /// </summary>
        public void WriteAllLines(string path, string[] contents, Encoding encoding = null) {
            Pri.LongPath.File.WriteAllLines(path, contents, encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// Получить <see cref="T:Pri.LongPath.FileInfo" /> для fileName
        /// </summary>
        public Pri.LongPath.FileInfo GetFileInfo(string fileName)
        {
            // Builds the info object without checking that the file exists.
            return new Pri.LongPath.FileInfo(fileName);
        }
    }
}
