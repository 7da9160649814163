/*
 * Archive contract whose four methods all run asynchronously, accept an optional cancellation
 * token and wrap their result in TryResult. Three of them yield a single string, and the
 * multitexture method takes an UploaderModelItem and yields a string array of temp files.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Infrastructure;

namespace Library.Logic.ItemArchiveCompressor
{
    public interface IItemArchiveCompressor
    {
        Task<TryResult<string>> CreateAssetArchiveAsync(string filePath, CancellationToken cancellationToken = default);
        Task<TryResult<string>> CreateAnyItemArchiveAsync(string itemFilesPath, CancellationToken cancellationToken = default);
        Task<TryResult<string>> GetConvertedArchiveAsync(ItemType itemType, string filePath, CancellationToken cancellationToken = default);
        Task<TryResult<string[]>> FillMultitextureAndReturnTempFilesAsync(UploaderModelItem item, CancellationToken cancellationToken = default);
    }
}
