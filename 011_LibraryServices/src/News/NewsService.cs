/*
 * Fetches one page of news from the news API as news DTOs wrapped in a TryResult. Every failure is
 * turned into a failed result carrying a NewsServiceException instead of throwing. The
 * connectivity check runs first, so no request is sent while the check service reports offline. A
 * reply counts as failed if its status is Error or if it carries any error text, whatever its
 * status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.News;
using Library.Api.News.Requests;
using Library.Domain.DTO;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Services.Exceptions;
using Library.Services.Extensions;
using Library.Services.Network;

namespace Library.Services.News
{
    public class NewsService : INewsService
    {
        private readonly INewsApi _newsApi;
        private readonly INetworkCheckService _networkCheckService;

        public NewsService(INewsApi newsApi, INetworkCheckService networkCheckService)
        {
            _newsApi = newsApi;
            _networkCheckService = networkCheckService;
        }

        public async Task<TryResult<IReadOnlyCollection<NewsDto>>> GetAsync(int lastIndex,
                                                                             NewsDestinationType destination,
                                                                             NewsType newsType,
                                                                             string utmSource,
                                                                             ICollection<ListRequest> lists,
                                                                             ICollection<FeatureUsedRequest> featureUses,
                                                                             CancellationToken cancellationToken = default)
        {
            // GetIsConnectedAsync may answer from its cached state, so calls made close together
            // do not each run a new connectivity check.
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new NewsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _newsApi.GetNewsAsync(lastIndex, destination, newsType, utmSource, lists, featureUses, cancellationToken)
                                             .ConfigureAwait(false);

                // Both tests are needed: a reply with a non-Error status but a non-empty Error
                // string is still rejected. The message then shows both the status and the text.
                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new NewsServiceException($"Retrieve news error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // The DTO array becomes a successful result through TryResult's implicit
                // conversion from the value.
                return response.Result.Select(n => n.ToDto()).ToArray();
            }
            catch (Exception exception)
            {
                // Anything thrown by the request or the mapping ends up here as a failed result,
                // with the original kept as the inner exception. That includes cancellation
                // through the token.
                return new NewsServiceException("Can't retrieve news from server", exception)
                            .ToFailedTryResult();
            }
        }
    }
}
