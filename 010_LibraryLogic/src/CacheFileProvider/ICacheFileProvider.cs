using System.Threading.Tasks;

namespace Library.Logic.CacheFileProvider
{
    /// <summary>
    /// Files kept in the cache folder.
    /// </summary>
    public interface ICacheFileProvider
    {
        /// <summary>
        /// Starts deleting the preview images of every cached item.
        /// </summary>
        Task RemoveImagesInCacheAsync();
    }
}
