/*
 * Fetches news for a destination and news type given lastIndex, sending utmSource and the list and
 * feature-use collections along; no token is taken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.News.Requests;
using Library.Api.News.Responses;
using Library.Domain.DTO;

namespace Library.Api.News
{
    public interface INewsApi
    {
        Task<Response<IReadOnlyCollection<NewsResponse>>> GetNewsAsync(int lastIndex, NewsDestinationType destination, NewsType newsType, string utmSource, ICollection<ListRequest> lists, ICollection<FeatureUsedRequest> featureUses, CancellationToken cancellationToken = default);
    }
}
