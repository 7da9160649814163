/*
 * Asynchronously fetches news as TypedNewsInfo and maintenance news as NewsInfo, each wrapped in
 * TryResult.
 */
using System.Threading.Tasks;
using Library.Infrastructure;

namespace Library.Logic.News
{
    public interface INewsProvider
    {
        Task<TryResult<TypedNewsInfo>> GetNewsAsync();
        Task<TryResult<NewsInfo>> GetMaintenanceNewsAsync();
    }
}
