using System;
using System.Collections.Generic;
using System.Linq;
using Library.Common;
using Library.Infrastructure.Extensions;
using System.Threading.Tasks;
using Pri.LongPath;

namespace Library.Infrastructure.IO
{
    /// <summary> Провайдер информации о путях </summary>
    public class PathProvider : IPathProvider
    {
        private readonly IDirectoryProvider _directoryProvider;

        /// <summary>
        /// Cached once as hash sets so the per-character filters do a constant-time lookup.
        /// </summary>
        private static readonly HashSet<char> InvalidPathChars = new HashSet<char>(Pri.LongPath.Path.GetInvalidPathChars());

        private static readonly HashSet<char> InvalidFileNameChars = new HashSet<char>(Pri.LongPath.Path.GetInvalidFileNameChars());

        public PathProvider(IDirectoryProvider directoryProvider) {
            _directoryProvider = directoryProvider;
        }

        /// <summary>
        /// Объединение путей
        /// </summary>
        public string Combine(params string[] paths) {
            return Pri.LongPath.Path.Combine(paths);
        }

        /// <summary> Получить имя файла по его пути </summary>
        public string GetFileName(string path) {
            return Pri.LongPath.Path.GetFileName(path);
        }

        /// <summary>
        /// Получить имя файла без указания его расширения
        /// </summary>
        public string GetFileNameWithoutExtension(string path) {
            return Pri.LongPath.Path.GetFileNameWithoutExtension(path);
        }

        /// <summary> Получить расширение файла по его имени/пути </summary>
        public string GetExtension(string path) {
            return Pri.LongPath.Path.GetExtension(path);
        }

        /// <summary> Получить имя родителя для файла </summary>
        public string GetDirectoryName(string path) {
            return Pri.LongPath.Path.GetDirectoryName(path);
        }

        /// <summary> Получить имя файла с его новым расширением </summary>
        public string ChangeExtension(string filename, string extension) {
            return Pri.LongPath.Path.ChangeExtension(filename, extension);
        }

        /// <summary>
        /// Получить путь к временной папке
        /// </summary>
        public string GetTempPath() {
            // Every call ensures the application's own temp subfolder exists, so callers never get
            // a missing folder.
            var tempPath = Pri.LongPath.Path.Combine(Pri.LongPath.Path.GetTempPath(), ConfigurationTokens.LocalTempFolderName);
            _directoryProvider.CreateDirectoryIfMissing(tempPath);

            return tempPath;
        }

        /// <summary>
        /// Получить имя временного файла
        /// </summary>
        public string GetTempFileName() {
            // A new GUID makes the name unique per call; only the path is built and no file is
            // created.
            return Pri.LongPath.Path.Combine(GetTempPath(), string.Format("temp_{0}.tmp", Guid.NewGuid()));
        }

        public char[] GetInvalidPathChars() {
            return Pri.LongPath.Path.GetInvalidPathChars();
        }

        public char[] GetInvalidFileNameChars() {
            return Pri.LongPath.Path.GetInvalidFileNameChars();
        }

        /// <summary>
        /// Путь к папке AppData\Local
        /// </summary>
        public string GetLocalAppDataPath() {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        }

        /// <summary>
        /// Путь к папке приложения в AppData\Local
        /// </summary>
        public string GetLocalAppDataWithFolderPath() {
            return Combine(GetLocalAppDataPath(), ConfigurationTokens.LocalAppDataFolderName);
        }

        /// <summary>
        /// Убрать в строке все символы невалидного пути
        /// </summary>
        public string RemoveInvalidPathChars(string path) {
            // Removes characters rather than replacing them, so "a|b" becomes "ab".
            return new string(path.Where(c => !InvalidPathChars.Contains(c)).ToArray());
        }

        /// <summary>
        /// Убрать в строке все символы невалидного имени файла
        /// </summary>
        public string RemoveInvalidFileNameChars(string filename) {
            return new string(filename.Where(c => !InvalidFileNameChars.Contains(c)).ToArray());
        }

        /// <summary> Очистить временную папку </summary>
        public Task CleanTempAsync() {
            return Task.Run(() => {
                // Only the application's temp subfolder is cleared, never the system temp root.
                var directoryInfo = new DirectoryInfo(GetTempPath());

                foreach (var directory in directoryInfo.GetDirectories())
                    try
                    {
                        // Locked or in-use entries are skipped one by one so a single failure does
                        // not stop the cleanup.
                        directory.Delete(recursive: true);
                    }
                    catch
                    {
                        // ignored
                    }

                foreach (var file in directoryInfo.GetFiles())
                    try
                    {
                        file.Delete();
                    }
                    catch
                    {
                        // ignored
                    }
            });
        }
    }
}
