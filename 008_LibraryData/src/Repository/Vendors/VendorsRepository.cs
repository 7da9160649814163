/*
 * Reads and writes the "Vendors" table through the base repository, matching rows by "Id = @k0".
 * Unlike the category and item updates, UpdateVendorAsync takes no id argument. The vendor's own
 * Id is its key, so it must hold the id of the row to change.
 */
using Library.Data.Database;
using Library.Domain.Entities;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library.Data.Repository.Vendors
{
    public class VendorsRepository : BaseRepository<Vendor>, IVendorsRepository
    {
        public VendorsRepository(IDatabase database) : base(database, "Vendors")
        {
        }

        public Task<TryResult<IEnumerable<Vendor>>> GetVendorsAsync() => SelectAsync();

        public Task<TryResult<Vendor>> GetVendorByIdAsync(int id) => SelectOneAsync("Id = @k0", id);

        public Task<TryResult> AddVendorAsync(Vendor vendor) => InsertAsync(new[] { vendor });

        public Task<TryResult> UpdateVendorAsync(Vendor vendor) => UpdateAsync("Id = @k0", new[] { vendor }, entity => new object[] { entity.Id });

        public Task<TryResult> DeleteVendorAsync(int id) => DeleteAsync("Id = @k0", id);
    }
}
