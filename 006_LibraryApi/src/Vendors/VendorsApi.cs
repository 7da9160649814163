/*
 * Fetches the vendor list with one GET to api/v1/vendors through the shared ApiBase sender,
 * passing on the token, which may be null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Vendors.Responses;
using RestSharp;

namespace Library.Api.Vendors
{
    public class VendorsApi : ApiBase, IVendorsApi
    {
        public VendorsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler) : base(baseUrlProvider, requestErrorHandler)
        {
        }

        public Task<Response<IReadOnlyCollection<VendorResponse>>> GetAsync(string token = null, CancellationToken cancellationToken = default)
        {
            // There is no body callback, and the payload is the vendor collection itself.
            return SendRequestAsync<Response<IReadOnlyCollection<VendorResponse>>>("api/v1/vendors", Method.Get, token, cancellationToken);
        }
    }
}
