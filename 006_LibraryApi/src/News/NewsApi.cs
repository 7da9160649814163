/*
 * Sends a news request as a POST to a fixed relative path, turning scalar arguments and two
 * collections into named request parameters. The injected URL provider and error handler are
 * passed to ApiBase, whose SendRequestAsync makes the call and returns the typed response task.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Extensions;
using Library.Api.News.Requests;
using Library.Api.News.Responses;
using Library.Domain.DTO;
using Library.Infrastructure.Extensions;

namespace Library.Api.News
{
    public class NewsApi : ApiBase, INewsApi
    {
        public NewsApi(IBaseNewsUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler) : base(baseUrlProvider, requestErrorHandler)
        {
        }

        public Task<Response<IReadOnlyCollection<NewsResponse>>> GetNewsAsync(int lastIndex, NewsDestinationType destination,
            NewsType newsType, string utmSource, ICollection<ListRequest> lists, ICollection<FeatureUsedRequest> featureUses, CancellationToken cancellationToken = default)
        {
            return SendRequestAsync<Response<IReadOnlyCollection<NewsResponse>>>("api/v1/news/get", RestSharp.Method.Post, null, request =>
            {
                // Both enums are cast before being added, so they go out as their underlying
                // integer values rather than their names.
                request
                    .AddParameterIfNotNull("LastIndex", lastIndex)
                    .AddParameterIfNotNull("Destination", (int)destination)
                    .AddParameterIfNotNull("NewsType", (int)newsType)
                    .AddParameterIfNotNull("UtmSource", utmSource);

                // The index passed to each callback becomes part of the key, e.g. two lists give
                // Lists[0].ListName and Lists[1].ListName.
                lists.EmptyIfNull().ForEach((list, i) =>
                    request.AddParameterIfNotNull($"Lists[{i}].ListName", list.ListName));

                featureUses.EmptyIfNull().ForEach((used, i) =>
                    request
                        .AddParameterIfNotNull($"FeatureUses[{i}].Feature", used.Feature)
                        .AddParameterIfNotNull($"FeatureUses[{i}].FirstAt", used.FirstAt.ToString(CultureInfo.InvariantCulture))
                        .AddParameterIfNotNull($"FeatureUses[{i}].LastAt", used.LastAt.ToString(CultureInfo.InvariantCulture))
                        .AddParameterIfNotNull($"FeatureUses[{i}].Count", used.Count));
            }, cancellationToken);
        }
    }
}
