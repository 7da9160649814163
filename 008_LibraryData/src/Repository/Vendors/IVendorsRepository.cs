/*
 * Declares asynchronous create, read, update and delete operations on Vendor entities, each
 * reporting through TryResult.
 */
using Library.Domain.Entities;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library.Data.Repository.Vendors
{
    public interface IVendorsRepository
    {
        Task<TryResult<IEnumerable<Vendor>>> GetVendorsAsync();

        Task<TryResult<Vendor>> GetVendorByIdAsync(int id);

        Task<TryResult> AddVendorAsync(Vendor vendor);

        /// <summary>
        /// Unlike the other update methods in these repositories, this one takes no separate id,
        /// only the Vendor.
        /// </summary>
        Task<TryResult> UpdateVendorAsync(Vendor vendor);

        Task<TryResult> DeleteVendorAsync(int id);
    }
}
