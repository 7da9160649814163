/*
 * Declares asynchronous lookups that each turn a ModelItem into a string path wrapped in
 * TryResult: the item path, files path, model, material, asset and multitexture file paths, and a
 * relative file path.
 */
using Library.Domain.Models;
using Library.Infrastructure;

using System.Threading.Tasks;

namespace Library.Data.Providers.ItemPath
{
    public interface IItemPathProvider
    {
        Task<TryResult<string>> GetPathAsync(ModelItem item);

        Task<TryResult<string>> GetFilesPathAsync(ModelItem item);

        Task<TryResult<string>> GetModelFilePathAsync(ModelItem item);

        Task<TryResult<string>> GetMaterialFilePathAsync(ModelItem item);

        Task<TryResult<string>> GetAssetFilePathAsync(ModelItem item);

        /// <summary>
        /// imageIndex selects which multitexture image the path is for.
        /// </summary>
        Task<TryResult<string>> GetMultitextureFilePathAsync(ModelItem item, int imageIndex);

        Task<TryResult<string>> GetRelativeFilePathAsync(ModelItem item);
    }
}
