/*
 * Pulls the bytes of an item's main file out of an archive, choosing the file by item type. Each
 * type-specific method lists the archive's entries through the archive extractor and prefers a
 * fixed well-known entry where the type has one. Otherwise it takes the first entry in the type's
 * folder with an accepted extension and reads it through GetFileContentAsync. Every failure, from
 * listing to reading, and every case with no matching entry ends as null rather than an exception.
 */
using Library.Archives;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using System.Linq;
using Library.Data;

namespace Library.Logic.ItemArchiveReader
{
    public class ItemArchiveReader : IItemArchiveReader
    {
        #region fields

        private readonly IPathProvider _pathProvider;
        private readonly IArchiveExtractor _archiveExtractor;

        #endregion

        #region constructors

        public ItemArchiveReader(IPathProvider pathProvider, IArchiveExtractor archiveExtractor)
        {
            _pathProvider = pathProvider;
            _archiveExtractor = archiveExtractor;
        }

        #endregion

        #region methods

        /// <summary>
        /// Item types other than Model, Asset and Material, such as Image, get null without the
        /// archive being touched.
        /// </summary>
        public async System.Threading.Tasks.Task<byte[]> GetMainItemFileAsync(ItemType type, string archivePath)
        {
            return type switch
            {
                ItemType.Model => await GetModelFileContentAsync(archivePath).ConfigureAwait(false),
                ItemType.Asset => await GetAssetFileContentAsync(archivePath).ConfigureAwait(false),
                ItemType.Material => await GetMaterialFileContentAsync(archivePath).ConfigureAwait(false),
                _ => null
            };
        }

        private async System.Threading.Tasks.Task<byte[]> GetModelFileContentAsync(string archivePath)
        {
            var getFileNamesResult = await _archiveExtractor.GetFileNamesAsync(archivePath).ConfigureAwait(false);
            if (getFileNamesResult.IsFaulted)
            {
                return null;
            }

            // The exact entry must appear in the listing in the form the path provider's Combine
            // builds. When it doesn't, the method falls back to a .max file.
            var archiveFileName = _pathProvider.Combine("Model", "geo.hms");
            if (getFileNamesResult.Value.Contains(archiveFileName))
            {
                return await GetFileContentAsync(archivePath, archiveFileName).ConfigureAwait(false);
            }

            // Only entries whose directory name equals "Model" exactly are considered, while the
            // extension check ignores case, so ".MAX" matches as well as ".max". The first match
            // in listing order wins.
            archiveFileName = getFileNamesResult.Value
                .Where(fileName => _pathProvider.GetDirectoryName(fileName) == "Model")
                .FirstOrDefault(fileName => _pathProvider.GetExtension(fileName).IsEqualsIgnoreCase(".max"));
            if (archiveFileName != null)
            {
                return await GetFileContentAsync(archivePath, archiveFileName).ConfigureAwait(false);
            }

            return null;
        }

        private async System.Threading.Tasks.Task<byte[]> GetAssetFileContentAsync(string archivePath)
        {
            var getFileNamesResult = await _archiveExtractor.GetFileNamesAsync(archivePath).ConfigureAwait(false);
            if (getFileNamesResult.IsFaulted)
            {
                return null;
            }

            // Asset has no preferred entry: the first file in the "Asset" folder whose extension
            // equals any of ItemTokens.AssetExtensions, ignoring case, is taken in listing order.
            var archiveFileName = getFileNamesResult.Value
                .Where(fileName => _pathProvider.GetDirectoryName(fileName) == "Asset")
                .FirstOrDefault(fileName => ItemTokens.AssetExtensions.Any(extension => _pathProvider.GetExtension(fileName).IsEqualsIgnoreCase(extension)));
            if (archiveFileName != null)
            {
                return await GetFileContentAsync(archivePath, archiveFileName).ConfigureAwait(false);
            }

            return null;
        }

        private async System.Threading.Tasks.Task<byte[]> GetMaterialFileContentAsync(string archivePath)
        {
            var getFileNamesResult = await _archiveExtractor.GetFileNamesAsync(archivePath).ConfigureAwait(false);
            if (getFileNamesResult.IsFaulted)
            {
                return null;
            }

            var archiveFileName = _pathProvider.Combine("MaxMaterial", "shader.hmm");
            if (getFileNamesResult.Value.Contains(archiveFileName))
            {
                return await GetFileContentAsync(archivePath, archiveFileName).ConfigureAwait(false);
            }

            // The folder's entries are materialized once because they are searched twice, first
            // for .max and then for .mat.
            var archiveFileNames = getFileNamesResult.Value
                .Where(fileName => _pathProvider.GetDirectoryName(fileName) == "MaxMaterial")
                .ToArray();
            // Priority is shader.hmm, then any .max, then any .mat, so a folder holding both a.mat
            // and b.max returns b.max even when a.mat is listed first.
            archiveFileName = archiveFileNames
                .FirstOrDefault(fileName => _pathProvider.GetExtension(fileName).IsEqualsIgnoreCase(".max")) ??
                              archiveFileNames.FirstOrDefault(fileName => _pathProvider.GetExtension(fileName).IsEqualsIgnoreCase(".mat"));
            if (archiveFileName != null)
            {
                return await GetFileContentAsync(archivePath, archiveFileName).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// Shared reader for all three types: a faulted extraction result becomes null, matching
        /// the null returned when nothing matches.
        /// </summary>
        private async System.Threading.Tasks.Task<byte[]> GetFileContentAsync(string archivePath, string archiveFileName)
        {
            var getFileContentResult = await _archiveExtractor.GetFileContentAsync(archivePath, archiveFileName).ConfigureAwait(false);
            return getFileContentResult.IsFaulted ? null : getFileContentResult.Value;
        }

        #endregion
    }
}
