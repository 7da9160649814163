// Stand-in for SevenZipSharp (not served here): the members this project calls, handing the work on to the 7zz command (Debian package 7zip).
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SevenZip
{
    /// <summary>
    /// Every operation starts 7zz as a child process through Run, which quotes each argument,
    /// closes its input, collects errors in the background and, when asked, throws an IOException
    /// on a nonzero exit code; SevenZipSharp instead calls the native 7-Zip library in process. The
    /// compressor has 7zz pack a list file of names into a temp archive and copies that archive to
    /// the caller's stream. The extractor runs the technical listing once and caches the archive
    /// type and entries that Format, ArchiveFileData, ArchiveFileNames and ExtractFile use.
    /// </summary>
    public enum InArchiveFormat { SevenZip, Zip, Rar, Rar4 }

    public enum OutArchiveFormat { SevenZip, Zip }

    /// <summary>Values are 7zz's -mx levels.</summary>
    public enum CompressionLevel { Normal = 5 }

    public enum CompressionMethod { Default, Lzma2 }

    public enum CompressionMode { Create }

    public struct ArchiveFileInfo
    {
        public string FileName { get; set; }
        public bool IsDirectory { get; set; }
    }

    public abstract class SevenZipBase
    {
        /// <summary>Kept for callers; 7zz needs no library file.</summary>
        public static string LibraryPath { get; private set; }

        public static void SetLibraryPath(string libraryPath) => LibraryPath = libraryPath;

        /// <summary>Runs 7zz; stdout goes to <paramref name="output"/> when given, else it is returned as text.</summary>
        internal static string Run(string workingDirectory, Stream output, bool throwOnError, out int exitCode, params string[] arguments)
        {
            var startInfo = new ProcessStartInfo("7zz", string.Join(" ", arguments.Select(argument => "\"" + argument.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                WorkingDirectory = workingDirectory ?? string.Empty
            };
            using (var process = Process.Start(startInfo))
            {
                // No password prompt can wait for input.
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                var text = string.Empty;
                if (output == null)
                    text = process.StandardOutput.ReadToEnd();
                else
                    process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                exitCode = process.ExitCode;
                if (throwOnError && exitCode != 0)
                    throw new IOException($"7zz {arguments[0]} failed ({exitCode}): {error.Result.Trim()}");
                return text;
            }
        }
    }

    public class SevenZipCompressor : SevenZipBase
    {
        public OutArchiveFormat ArchiveFormat { get; set; } = OutArchiveFormat.SevenZip;
        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Normal;
        public CompressionMethod CompressionMethod { get; set; }
        /// <summary>Every call writes a new archive.</summary>
        public CompressionMode CompressionMode { get; set; }
        public bool PreserveDirectoryRoot { get; set; }

        public void CompressDirectory(string directory, string archiveName, string password, string searchPattern, bool recursive)
        {
            var fullPath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar);
            var workingDirectory = PreserveDirectoryRoot ? Path.GetDirectoryName(fullPath) : fullPath;
            var files = Directory.GetFiles(fullPath, searchPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            // 7zz adds a folder with all its content, so folder entries are listed only when everything is taken.
            if (recursive && searchPattern == "*")
                files = files.Concat(Directory.GetDirectories(fullPath, "*", SearchOption.AllDirectories)).Concat(PreserveDirectoryRoot ? new[] { fullPath } : new string[0]).ToArray();
            var names = files.Select(file => file.Substring(workingDirectory.TrimEnd(Path.DirectorySeparatorChar).Length + 1));
            using (var archive = File.Create(archiveName))
                Write(workingDirectory, names, password, archive);
        }

        public void CompressStreamDictionary(Dictionary<string, Stream> streamDictionary, Stream archiveStream)
        {
            var folder = Path.Combine(Path.GetTempPath(), "sevenzip-" + Guid.NewGuid());
            try
            {
                foreach (var entry in streamDictionary)
                {
                    var path = Path.Combine(folder, entry.Key);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (var file = File.Create(path))
                        entry.Value.CopyTo(file);
                }
                Write(folder, streamDictionary.Keys, null, archiveStream);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Packs the named files of the working directory into a temp archive, then copies it to the output.</summary>
        private void Write(string workingDirectory, IEnumerable<string> names, string password, Stream output)
        {
            var folder = Path.Combine(Path.GetTempPath(), "sevenzip-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                var listFile = Path.Combine(folder, "list.txt");
                File.WriteAllLines(listFile, names, new UTF8Encoding(false));
                var archivePath = Path.Combine(folder, ArchiveFormat == OutArchiveFormat.Zip ? "archive.zip" : "archive.7z");
                var arguments = new List<string> { "a", "-t" + (ArchiveFormat == OutArchiveFormat.Zip ? "zip" : "7z"), "-mx=" + (int)CompressionLevel, "-spd", "-scsUTF-8", "-bd" };
                if (CompressionMethod == CompressionMethod.Lzma2)
                    arguments.Add("-m0=LZMA2");
                if (!string.IsNullOrEmpty(password))
                    arguments.Add("-p" + password);
                arguments.Add(archivePath);
                arguments.Add("@" + listFile);
                Run(workingDirectory, null, true, out _, arguments.ToArray());
                using (var archive = File.OpenRead(archivePath))
                    archive.CopyTo(output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>Reads 7z, zip and rar archives; the format comes from the content.</summary>
    public class SevenZipExtractor : SevenZipBase, IDisposable
    {
        private readonly string _archivePath;
        private string _format;
        private ReadOnlyCollection<ArchiveFileInfo> _archiveFileData;

        public SevenZipExtractor(string archiveFullName)
        {
            if (!File.Exists(archiveFullName))
                throw new FileNotFoundException("Archive not found.", archiveFullName);
            _archivePath = Path.GetFullPath(archiveFullName);
        }

        public bool PreserveDirectoryStructure { get; set; } = true;

        public InArchiveFormat Format
        {
            get
            {
                List();
                switch (_format)
                {
                    case "7z": return InArchiveFormat.SevenZip;
                    case "zip": return InArchiveFormat.Zip;
                    case "Rar5": return InArchiveFormat.Rar;
                    case "Rar": return InArchiveFormat.Rar4;
                    default: throw new NotSupportedException($"Archive type {_format} is not supported.");
                }
            }
        }

        public ReadOnlyCollection<ArchiveFileInfo> ArchiveFileData => List();

        public ReadOnlyCollection<string> ArchiveFileNames => List().Select(info => info.FileName).ToList().AsReadOnly();

        public bool Check()
        {
            Run(null, null, false, out var exitCode, "t", "-bd", _archivePath);
            return exitCode == 0;
        }

        public void ExtractArchive(string directory)
        {
            Run(null, null, true, out _, PreserveDirectoryStructure ? "x" : "e", "-aoa", "-bd", "-o" + directory, _archivePath);
        }

        public void ExtractFile(string fileName, Stream stream)
        {
            if (!List().Any(info => info.FileName == fileName && !info.IsDirectory))
                throw new ArgumentOutOfRangeException(nameof(fileName), fileName, "No such file in the archive.");
            Run(null, stream, true, out _, "x", "-so", "-spd", "-bd", _archivePath, "--", fileName);
        }

        /// <summary>Reads the technical listing once: the archive's type, then one block per entry.</summary>
        private ReadOnlyCollection<ArchiveFileInfo> List()
        {
            if (_archiveFileData != null)
                return _archiveFileData;
            var lines = Run(null, null, true, out _, "l", "-slt", "-sccUTF-8", "-bd", _archivePath).Split('\n').Select(line => line.TrimEnd('\r')).ToList();
            var separator = lines.IndexOf("----------");
            _format = lines.Take(separator < 0 ? lines.Count : separator).FirstOrDefault(line => line.StartsWith("Type = "))?.Substring(7);
            var entries = new List<ArchiveFileInfo>();
            foreach (var line in lines.Skip(separator < 0 ? lines.Count : separator + 1))
            {
                if (line.StartsWith("Path = "))
                    entries.Add(new ArchiveFileInfo { FileName = line.Substring(7) });
                // Zip listings say "Folder = +"; 7z ones give a folder only by its attributes ("D...").
                else if ((line == "Folder = +" || line.StartsWith("Attributes = D")) && entries.Count > 0)
                    entries[entries.Count - 1] = new ArchiveFileInfo { FileName = entries[entries.Count - 1].FileName, IsDirectory = true };
            }
            return _archiveFileData = entries.AsReadOnly();
        }

        /// <summary>
        /// Does nothing, since no file or process stays open between calls; SevenZipSharp's
        /// extractor releases its open archive and stream here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
