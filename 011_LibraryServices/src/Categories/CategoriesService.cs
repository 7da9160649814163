/*
 * Offers two operations with one shape: reading categories, optionally narrowed by a category id
 * and search text, which yields DTOs, and creating a category, which yields only success or
 * failure. Each failure carries a CategoriesServiceException whose message names the operation.
 * When the API call throws, that exception is kept as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Categories;
using Library.Domain.DTO;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Services.Exceptions;
using Library.Services.Extensions;
using Library.Services.Network;

namespace Library.Services.Categories
{
    /// <summary>
    /// Same order as the other services: check connectivity, call the API, treat an error status
    /// or error text as failure, map to DTOs; failures come back as failed results.
    /// </summary>
    public class CategoriesService : ICategoriesService
    {
        private readonly ICategoriesApi _categoriesApi;
        private readonly INetworkCheckService _networkCheckService;

        public CategoriesService(ICategoriesApi categoriesApi, INetworkCheckService networkCheckService)
        {
            _categoriesApi = categoriesApi;
            _networkCheckService = networkCheckService;
        }

        public async Task<TryResult<IReadOnlyCollection<CategoryDto>>> GetAsync(string token = default,
                                                                                 int? categoryId = default,
                                                                                 string searchQuery = default,
                                                                                 CancellationToken cancellationToken = default)
        {
            // The connectivity check comes before the try and before any request; when offline,
            // the API is never called.
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new CategoriesServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _categoriesApi.GetAsync(token, categoryId, searchQuery, cancellationToken)
                                                   .ConfigureAwait(false);

                // Both tests matter: a reply whose status is not Error but whose Error text is
                // "denied" still fails, with the message ending in "] denied".
                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new CategoriesServiceException($"Retrieve categories error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // ToArray runs the DTO conversion inside the try, so a conversion exception is
                // caught below rather than thrown later when the caller enumerates.
                return response.Result.Select(c => c.ToDto()).ToArray();
            }
            catch (Exception exception)
            {
                // Any exception, including an OperationCanceledException from the token, ends here
                // as a failed result with the original as the inner exception.
                return new CategoriesServiceException("Can't retrieve categories from server", exception)
                            .ToFailedTryResult();
            }
        }

        public async Task<TryResult> CreateAsync(string name,
                                                 int categoryId,
                                                 string token = default,
                                                 CancellationToken cancellationToken = default)
        {
            // Same connectivity gate as GetAsync: when offline, the create request is not sent.
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new CategoriesServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _categoriesApi.CreateAsync(name, categoryId, token, cancellationToken)
                                                   .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new CategoriesServiceException($"Create category error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // Creation returns no data; success means only that the reply had neither an Error
                // status nor error text.
                return TryResult.Success;
            }
            catch (Exception exception)
            {
                return new CategoriesServiceException("Can't create category on server", exception)
                            .ToFailedTryResult();
            }
        }
    }
}
