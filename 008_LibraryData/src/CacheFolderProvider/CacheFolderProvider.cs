using System.Threading.Tasks;
using Library.Data.Exceptions;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;

namespace Library.Data.CacheFolderProvider;

/// <summary>
/// Keeps the cache folder the program sets (the library path of its settings).
/// </summary>
public class CacheFolderProvider : ICacheFolderProvider
{
    private volatile string _folder;

    public Task<TryResult<string>> GetFolderAsync()
    {
        var folder = _folder;
        return Task.FromResult(folder.IsSignificant()
            ? folder.ToTryResult()
            : new CacheException("Cache folder is not set").ToFailedTryResult<string>());
    }

    public Task SetFolderAsync(string path)
    {
        _folder = path;
        return Task.CompletedTask;
    }
}
