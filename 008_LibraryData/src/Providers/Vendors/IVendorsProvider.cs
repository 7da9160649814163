/*
 * Declares the vendor provider contract over VendorDto. It returns VendorItem values for all
 * vendors, for one int id, or for a set of int ids, each wrapped in TryResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Library.Domain.DTO;
using Library.Domain.Models;
using Library.Infrastructure;

namespace Library.Data.Providers.Vendors
{
    public interface IVendorsProvider : IBaseProvider<VendorDto>
    {
        Task<TryResult<ICollection<VendorItem>>> GetItemsAsync();

        Task<TryResult<VendorItem>> GetItemByIdAsync(int id);

        Task<TryResult<ICollection<VendorItem>>> GetItemsByIdsAsync(IEnumerable<int> ids);
    }
}
