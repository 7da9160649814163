/*
 * Fetches all vendors from the vendors API, passing the optional token through unchanged, and
 * returns them as vendor DTOs in a TryResult. Connectivity is checked first and no request is made
 * while offline. An Error status or any error text fails the call, and any exception is caught and
 * wrapped in a VendorsServiceException with the original as its inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Vendors;
using Library.Domain.DTO;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Services.Exceptions;
using Library.Services.Extensions;
using Library.Services.Network;

namespace Library.Services.Vendors
{
    public class VendorsService : IVendorsService
    {
        private readonly IVendorsApi _vendorsApi;
        private readonly INetworkCheckService _networkCheckService;

        public VendorsService(IVendorsApi vendorsApi, INetworkCheckService networkCheckService)
        {
            _vendorsApi = vendorsApi;
            _networkCheckService = networkCheckService;
        }

        public async Task<TryResult<IReadOnlyCollection<VendorDto>>> GetAsync(string token = default,
                                                                               CancellationToken cancellationToken = default)
        {
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new VendorsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                // The token defaults to null and is handed to the API as is, so whether a token is
                // needed is left to the API.
                var response = await _vendorsApi.GetAsync(token, cancellationToken).ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new VendorsServiceException($"Retrieve vendors error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // Each vendor is mapped by VendorExtensions.ToDto, and the array becomes a
                // successful result.
                return response.Result.Select(v => v.ToDto()).ToArray();
            }
            catch (Exception exception)
            {
                // Cancellation through the token is caught here too, so callers see a failed
                // result rather than an exception.
                return new VendorsServiceException("Can't retrieve vendors from server", exception)
                            .ToFailedTryResult();
            }
        }
    }
}
