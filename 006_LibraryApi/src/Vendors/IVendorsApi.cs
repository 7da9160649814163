/*
 * Declares the call that lists all vendors. The token is optional and defaults to null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Vendors.Responses;

namespace Library.Api.Vendors
{
    public interface IVendorsApi
    {
        Task<Response<IReadOnlyCollection<VendorResponse>>> GetAsync(string token = null, CancellationToken cancellationToken = default);
    }
}
