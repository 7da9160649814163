using System.Threading.Tasks;
using Library.Infrastructure;

namespace Library.Data.CacheFolderProvider;

/// <summary>
/// Provide access to <see href="cacheFolder"/>.
/// </summary>
public interface ICacheFolderProvider
{
    /// <summary>
    /// Getting a path to <see href="cacheFolder"/>
    /// </summary>
    /// <returns>Result wrapped <see href="string"/> with cacheFolder path</returns>
    Task<TryResult<string>> GetFolderAsync();

    /// <summary>
    /// Changes a path to cacheFolder.
    /// </summary>
    /// <param name="path"><see href="string"/> with new path to <see href="cacheFolder"/>.</param>
    Task SetFolderAsync(string path);
}
