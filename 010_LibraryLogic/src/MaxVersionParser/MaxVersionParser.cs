/*
 * Finds the version a cached scene file was saved with and turns it into an integer.
 * ParseVersionAsync builds the file's path in the Cache subfolder of the cache folder from the
 * item's relative path. It reads the file's bytes on the thread pool and passes them to
 * ParseVersion, which scans the text line by line for a "Saved As Version:" marker. Every failure,
 * whether a faulted lookup, a missing marker or a thrown exception, yields null rather than an
 * error.
 */
#region Usings
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Library.Data.CacheFolderProvider;
using Library.Data.Providers.ItemPath;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Logic.MaxVersionParser;
#endregion

namespace Library.Logic.MaxVersionParser
{
    public class MaxVersionParser : IMaxVersionParser
    {
        #region Private Fields
        private readonly IFileProvider _fileProvider;
        private readonly IPathProvider _pathProvider;
        private readonly IItemPathProvider _itemPathProvider;
        private readonly ICacheFolderProvider _cacheFolderProvider;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of <see cref="MaxVersionParser"/>.
        /// </summary>
        public MaxVersionParser(
            IFileProvider fileProvider, 
            IPathProvider pathProvider, 
            IItemPathProvider itemPathProvider, 
            ICacheFolderProvider cacheFolderProvider)
        {
            _fileProvider = fileProvider;
            _pathProvider = pathProvider;
            _itemPathProvider = itemPathProvider;
            _cacheFolderProvider = cacheFolderProvider;
        }
        #endregion

        #region Public Methods
        public async Task<int?> ParseVersionAsync(ModelItem item)
        {
            try
            {
                // Only cached models and assets have a scene file to read; anything else yields
                // null.
                if (item.State != ItemState.Cached 
                    || item.Type != ItemType.Model && item.Type != ItemType.Asset)
                {
                    return default(int?);
                }

                // Both lookups return result objects; a faulted one ends the parse with null.
                var cacheFolderPath = await _cacheFolderProvider.GetFolderAsync().ConfigureAwait(false);
                if (cacheFolderPath.IsFaulted)
                {
                    return default(int?);
                }

                var itemFilePathResult = await _itemPathProvider.GetRelativeFilePathAsync(item).ConfigureAwait(false);
                if (itemFilePathResult.IsFaulted)
                {
                    return default(int?);
                }

                // With cache folder D:\Lib and relative path Models\x.dat, the file read is
                // D:\Lib\Cache\Models\x.dat.
                var itemFilePath = _pathProvider.Combine(cacheFolderPath.Value, "Cache", itemFilePathResult.Value);
                // The synchronous read runs on the thread pool so the caller is not blocked, and
                // the whole file is loaded into memory.
                var content = await Task.Run(() => _fileProvider.ReadAllBytes(itemFilePath)).ConfigureAwait(false);

                return ParseVersion(content);
            }
            catch
            {
                return default(int?);
            }
        }

        public int? ParseVersion(byte[] content)
        {
            try
            {
                using (var memoryStream = new MemoryStream(content))
                using (var streamReader = new StreamReader(memoryStream, Encoding.UTF8))
                {
                    // Lines are read in order, and the first line that both matches and parses
                    // decides the result.
                    while (!streamReader.EndOfStream)
                    {
                        var line = streamReader.ReadLine().EmptyIfNull();

                        // Accepts digits, commas and dots, so both "21.5" and "21,5" are captured.
                        var regex = @"Saved As Version: (?<MaxVersion>[\d,\.]+)";
                        var match = Regex.Match(line, regex);

                        // Commas become dots and the value is parsed with the invariant culture,
                        // so the result does not depend on the machine's locale; a capture such as
                        // "1.2.3" fails to parse and the scan goes on.
                        if (match.Success
                            && double.TryParse(
                                match.Groups["MaxVersion"].Value.Replace(',', '.'),
                                NumberStyles.AllowDecimalPoint,
                                CultureInfo.InvariantCulture,
                                out double maxScriptVersion))
                        {
                            // Keeps only the whole part and adds 1998; for example "Saved As
                            // Version: 22.5" gives 22 + 1998 = 2020.
                            return (int)maxScriptVersion + 2000 - 2;
                        }
                    }

                    // Content with no usable marker line gives null.
                    return default(int?);
                }
            }
            catch
            {
                // Null content makes the MemoryStream constructor throw, which ends here as null.
                return default(int?);
            }
        }
        #endregion
    }
}
