/*
 * Resolves where an item's cached files live on disk and picks the main file for each item kind.
 * Every lookup starts from the folder returned by the cache folder provider, then appends "Cache",
 * the item id and a per-type subfolder. The type-specific methods check that this subfolder
 * exists, prefer a fixed default file name when there is one, and otherwise scan the subfolder's
 * top level by extension. They catch exceptions and return them as faulted TryResult values.
 * GetRelativeFilePathAsync calls those lookups to confirm a file exists, then rebuilds a path that
 * starts at the item id.
 */
namespace Library.Data.Providers.ItemPath
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Library.Data.Exceptions;
    using Library.Data.Extensions;
    using Library.Domain.Data;
    using Library.Domain.Models;
    using Library.Infrastructure;
    using Library.Infrastructure.Extensions;
    using Library.Infrastructure.IO;
    using Library.Data.CacheFolderProvider;

    public class ItemPathProvider : IItemPathProvider
    {
        /// <summary>
        /// All disk and path operations go through these injected providers rather than System.IO
        /// directly.
        /// </summary>
        private readonly IFileProvider _fileProvider;
        private readonly IPathProvider _pathProvider;
        private readonly IDirectoryProvider _directoryProvider;
        private readonly ICacheFolderProvider _cacheFolderProvider;

        public ItemPathProvider(
	        IFileProvider fileProvider,
			IPathProvider pathProvider,
			IDirectoryProvider directoryProvider,
			ICacheFolderProvider cacheFolderProvider)
        {
            _fileProvider = fileProvider;
            _pathProvider = pathProvider;
            _directoryProvider = directoryProvider;
            _cacheFolderProvider = cacheFolderProvider;
		}

        /// <summary>
        /// Builds &lt;cache folder&gt;/Cache/&lt;item id&gt;; for example, cache folder C:\Lib and
        /// id 42 give C:\Lib\Cache\42. The payload is only transformed here, and nothing checks
        /// that the folder exists.
        /// </summary>
        public async Task<TryResult<string>> GetPathAsync(ModelItem item)
        {
			var getParentFolderResult = await _cacheFolderProvider.GetFolderAsync().ConfigureAwait(false);
			return getParentFolderResult.ChangePayload(path => _pathProvider.Combine(path, "Cache", item.Id));
		}

		public async Task<TryResult<string>> GetFilesPathAsync(ModelItem item)
		{
			// Materials live under "MaxMaterial", not "Material". Any type outside these four gets
			// an empty segment.
			var subFolder = item.Type switch
			{
				ItemType.Model => "Model",
				ItemType.Asset => "Asset",
				ItemType.Material => "MaxMaterial",
				ItemType.Multitexture => "Multitexture",
				_ => ""
			};
			var getPathResult = await GetPathAsync(item).ConfigureAwait(false);
			return getPathResult.ChangePayload(path => _pathProvider.Combine(path, subFolder));
		}

		public async Task<TryResult<string>> GetModelFilePathAsync(ModelItem item)
		{
			try
			{
				// The type is checked before any disk access, so a wrong-type item fails without
				// touching the cache folder.
				if (item.Type != ItemType.Model)
					return new RepositoryException("BaseItem is not model").ToFailedTryResult<string>();

				var itemPath = await GetPathAsync(item).ConfigureAwait(false);
				if (itemPath.IsFaulted)
					return itemPath.ChangePayload<string>();

				// A missing subfolder gets its own error, separate from the case where the folder
				// exists but holds no usable file.
				if (!_directoryProvider.Exists(_pathProvider.Combine(itemPath.Value, "Model")))
					return new RepositoryException("Not found model folder").ToFailedTryResult<string>();

				// geo.hms wins whenever it exists. Otherwise the result is whichever top-level
				// .max file the directory provider lists first, with the extension compared
				// ignoring case.
				var defaultModelFile = _pathProvider.Combine(itemPath.Value, "Model", "geo.hms");
				if (_fileProvider.Exists(defaultModelFile))
					return defaultModelFile;

				// find any .max file
				var findMaxFile = _directoryProvider
					.GetFiles(_pathProvider.Combine(itemPath.Value, "Model"), "*.*", SearchOption.TopDirectoryOnly)
					.FirstOrDefault(filePath => _pathProvider.GetExtension(filePath).IsEqualsIgnoreCase(".max"));

				if (findMaxFile == null)
					return new RepositoryException("Not found model file").ToFailedTryResult<string>();

				return findMaxFile;
			}
			catch (Exception exception)
			{
				// Exceptions thrown during the disk checks, including those from the providers,
				// come back as a faulted result instead of propagating to the caller.
				return exception.ToFailedTryResult<string>();
			}
		}

		public async Task<TryResult<string>> GetMaterialFilePathAsync(ModelItem item)
		{
			try
			{
				if (item.Type != ItemType.Material)
					return new RepositoryException("BaseItem is not material").ToFailedTryResult<string>();

				var itemPath = await GetPathAsync(item).ConfigureAwait(false);
				if (itemPath.IsFaulted)
					return itemPath.ChangePayload<string>();

				// Follows the same order as the model lookup: type check, item folder, subfolder
				// existence, then the default file.
				if (!_directoryProvider.Exists(_pathProvider.Combine(itemPath.Value, "MaxMaterial")))
					return new RepositoryException("Not found material folder").ToFailedTryResult<string>();

				var defaultMaterialFile = _pathProvider.Combine(itemPath.Value, "MaxMaterial", "shader.hmm");
				if (_fileProvider.Exists(defaultMaterialFile))
					return defaultMaterialFile;

				// The listing is fetched once and scanned twice, so a .max file is preferred over
				// a .mat file even if the .mat is listed first.
				var materialFiles = _directoryProvider.GetFiles(_pathProvider.Combine(itemPath.Value, "MaxMaterial"), "*.*", SearchOption.TopDirectoryOnly);
				var materialFile = materialFiles.FirstOrDefault(filePath => _pathProvider.GetExtension(filePath).IsEqualsIgnoreCase(".max")) ??
				                   materialFiles.FirstOrDefault(filePath => _pathProvider.GetExtension(filePath).IsEqualsIgnoreCase(".mat"));

				if (materialFile == null)
					return new RepositoryException("Not found material file").ToFailedTryResult<string>();

				return materialFile;
			}
			catch (Exception exception)
			{
				return exception.ToFailedTryResult<string>();
			}
		}

		public async Task<TryResult<string>> GetAssetFilePathAsync(ModelItem item)
		{
			try
			{
				if (item.Type != ItemType.Asset)
					return new RepositoryException("BaseItem is not asset").ToFailedTryResult<string>();

				var itemPath = await GetPathAsync(item).ConfigureAwait(false);
				if (itemPath.IsFaulted)
					return itemPath.ChangePayload<string>();

				if (!_directoryProvider.Exists(_pathProvider.Combine(itemPath.Value, "Asset")))
					return new RepositoryException("Not found asset folder").ToFailedTryResult<string>();

				// Returns the first listed file whose extension matches any entry in
				// ItemTokens.AssetExtensions, compared ignoring case. This type has no default
				// file name.
				var assetFile = _directoryProvider
					.GetFiles(_pathProvider.Combine(itemPath.Value, "Asset"), "*.*", SearchOption.TopDirectoryOnly)
					.FirstOrDefault(filePath => ItemTokens.AssetExtensions.Any(extension => _pathProvider.GetExtension(filePath).IsEqualsIgnoreCase(extension)));

				if (assetFile == null)
					return new RepositoryException("Not found asset file").ToFailedTryResult<string>();

				return assetFile;
			}
			catch (Exception exception)
			{
				return exception.ToFailedTryResult<string>();
			}
		}

		public async Task<TryResult<string>> GetMultitextureFilePathAsync(ModelItem item, int imageIndex)
		{
			try
			{
				// imageIndex is 1-based. Zero or a negative value is rejected even before the item
				// type is checked.
				if (imageIndex < 1)
					return new RepositoryException("ImageIndex not set").ToFailedTryResult<string>();

				if (item.Type != ItemType.Multitexture)
					return new RepositoryException("BaseItem is not multitexture").ToFailedTryResult<string>();

				var itemPath = await GetPathAsync(item).ConfigureAwait(false);
				if (itemPath.IsFaulted)
					return itemPath.ChangePayload<string>();

				if (!_directoryProvider.Exists(_pathProvider.Combine(itemPath.Value, "Multitexture")))
					return new RepositoryException("Not found multitexture folder").ToFailedTryResult<string>();

				// Texture entries are sorted by Sort, and Skip(imageIndex - 1) selects the
				// requested one. For example, index 3 skips two entries and takes the third. A
				// null list, or one too short for the index, leaves fileName empty, which triggers
				// the JSON fallback below.
				var fileName = item.CustomProps.TextureFiles?.OrderBy(file => file.Sort).Skip(imageIndex - 1).FirstOrDefault()?.FileName;

				if (fileName.IsNullOrEmpty())
				{
					// The fallback reads MultitextureFiles.json from the multitexture folder and
					// applies the same Sort ordering and index to its entries.
					var multitextureFilesPath = _pathProvider.Combine(itemPath.Value, "Multitexture", "MultitextureFiles.json");
					if (!_fileProvider.Exists(multitextureFilesPath))
						return new RepositoryException("Multitexture file is not found").ToFailedTryResult<string>();

					var jsonContent = _fileProvider.ReadAllText(multitextureFilesPath);
					var multitextureFilesData = Newtonsoft.Json.JsonConvert.DeserializeObject<MultitextureFilesData>(jsonContent);
                    fileName = multitextureFilesData.FilesData.OrderBy(data => data.Sort).Skip(imageIndex - 1).FirstOrDefault()?.FileName;
				}

				// Both sources may miss the index, so the name is checked again before it is
				// joined to the folder.
				if (fileName.IsNullOrEmpty())
					return new RepositoryException("Multitexture file is not found").ToFailedTryResult<string>();

				var multitextureFilePath = _pathProvider.Combine(itemPath.Value, "Multitexture", fileName);
				// A name found in the metadata is not enough; the file itself must also exist on
				// disk.
				if (!_fileProvider.Exists(multitextureFilePath))
					return new RepositoryException("Multitexture file is not found").ToFailedTryResult<string>();

				return multitextureFilePath;
			}
			catch (Exception exception)
			{
				return exception.ToFailedTryResult<string>();
			}
		}

		public async Task<TryResult<string>> GetRelativeFilePathAsync(ModelItem item)
		{
			switch (item.Type)
			{
				case ItemType.Model:
				{
					var getPathResult = await GetModelFilePathAsync(item).ConfigureAwait(false);
					if (getPathResult.IsFaulted)
						return getPathResult.ChangePayload<string>();

						return _pathProvider.Combine(item.Id, "Model", _pathProvider.GetFileName(getPathResult.Value));
				}
				case ItemType.Material:
				{
					// Material paths use the "MaxMaterial" segment, matching the folder searched
					// by GetMaterialFilePathAsync.
					var getPathResult = await GetMaterialFilePathAsync(item).ConfigureAwait(false);
					if (getPathResult.IsFaulted)
						return getPathResult.ChangePayload<string>();

					return _pathProvider.Combine(item.Id, "MaxMaterial", _pathProvider.GetFileName(getPathResult.Value));
				}
				case ItemType.Asset:
				{
					// Asset paths are rebuilt the same way, under the "Asset" segment.
					var getPathResult = await GetAssetFilePathAsync(item).ConfigureAwait(false);
					if (getPathResult.IsFaulted)
						return getPathResult.ChangePayload<string>();

					return _pathProvider.Combine(item.Id, "Asset", _pathProvider.GetFileName(getPathResult.Value));
				}
				case ItemType.Multitexture:
				{
					// The first image must be there; the relative path names the folder, because
					// the image depends on an index this method does not take.
					var getPathResult = await GetMultitextureFilePathAsync(item, 1).ConfigureAwait(false);
					if (getPathResult.IsFaulted)
						return getPathResult.ChangePayload<string>();

					return _pathProvider.Combine(item.Id, "Multitexture");
				}
				default:
					// Unlike every other failure in this class, an unsupported item type is thrown
					// rather than returned as a faulted result, because this method has no
					// try/catch.
					throw new ArgumentOutOfRangeException(nameof(ModelItem.Type));
			}
		}
	}
}
