/*
 * Holds the vendors in memory, keyed by id. The first load fills the dictionary from the
 * repository. Each update compares a received list with the dictionary and deletes, rewrites or
 * adds vendors one at a time, changing the repository before memory. Both run under BaseProvider's
 * update lock, while reads wait only for the first load to end.
 */
using Library.Analytics.Logger;
using Library.Data.Extensions;
using Library.Data.Repository.Vendors;
using Library.Domain.DTO;
using Library.Domain.Entities;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Library.Data.Providers.Vendors
{
    /// <summary>
    /// Keeps the vendor cache keyed by id and mirrors every change into the repository.
    /// </summary>
    public class VendorsProvider : BaseProvider<VendorDto>, IVendorsProvider
    {
        private readonly ConcurrentDictionary<int, VendorItem> _vendors = new ConcurrentDictionary<int, VendorItem>();

        private readonly IVendorsRepository _vendorsRepository;

        public VendorsProvider(ILogger logger, IVendorsRepository vendorsRepository)
            : base(logger)
        {
            _vendorsRepository = vendorsRepository;
        }

        protected override async Task<TryResult> InitializeCacheInternalAsync()
        {
            // Cleared first so a repeated load does not mix old entries with the repository's
            // current rows.
            _vendors.Clear();

            TryResult<IEnumerable<Vendor>> result = await _vendorsRepository.GetVendorsAsync().ConfigureAwait(false);
            if (result.IsFaulted)
            {
                // On failure the dictionary stays empty.
                return result.ChangePayload();
            }

            // TryAdd keeps the first vendor when the repository returns the same id twice.
            result.Value.ForEach(vendor => _vendors.TryAdd(vendor.Id, vendor.ToModel()));
            return TryResult.Success;
        }

        /// <summary>
        /// A null list means no data, so nothing is removed.
        /// </summary>
        protected override async Task UpdateCacheInternalAsync(IEnumerable<VendorDto> vendors)
        {
            if (vendors == null)
            {
                return;
            }

            // Duplicate ids in the received list collapse to the first one; for example, ids 3, 3,
            // 5 give two entries.
            Dictionary<int, VendorDto> receivedVendors = vendors
                .GroupBy(vendor => vendor.Id)
                .ToDictionary(group => group.Key, group => group.First());

            // Remove vendors.
            foreach (int id in _vendors.Keys.Except(receivedVendors.Keys))
            {
                // The repository row is deleted before the memory entry. If the repository call
                // throws, the remaining steps are skipped and memory still holds the vendor.
                await _vendorsRepository.DeleteVendorAsync(id).ConfigureAwait(false);
                _vendors.TryRemove(id, out VendorItem vendor);
            }

            // Update vendors.
            foreach (int id in _vendors.Keys.Intersect(receivedVendors.Keys))
            {
                VendorItem oldVendor = _vendors[id];
                VendorDto newVendor = receivedVendors[id];

                // Unchanged vendors are skipped, so only real changes reach the repository.
                if (Equals(oldVendor, newVendor))
                {
                    continue;
                }

                await _vendorsRepository.UpdateVendorAsync(newVendor.ToEntity()).ConfigureAwait(false);
                // The cached VendorItem is changed in place rather than replaced, so objects
                // already handed to readers show the new values.
                oldVendor.Name = newVendor.Name;
                oldVendor.EnglishName = newVendor.EnglishName;
                oldVendor.Url = newVendor.Url;
                oldVendor.Touches = newVendor.Touches;
            }

            // Add new vendors.
            foreach (int id in receivedVendors.Keys.Except(_vendors.Keys))
            {
                VendorDto newVendor = receivedVendors[id];
                await _vendorsRepository.AddVendorAsync(newVendor.ToEntity()).ConfigureAwait(false);
                _vendors.TryAdd(id, newVendor.ToModel());
            }
        }

        /// <summary>
        /// Compares id and touch count exactly, and the three texts through IsEquals.
        /// </summary>
        private static bool Equals(VendorItem oldVendor, VendorDto newVendor)
        {
            return oldVendor.Id == newVendor.Id &&
                   oldVendor.Name.IsEquals(newVendor.Name) &&
                   oldVendor.EnglishName.IsEquals(newVendor.EnglishName) &&
                   oldVendor.Url.IsEquals(newVendor.Url) &&
                   oldVendor.Touches == newVendor.Touches;
        }

        public Task<TryResult<ICollection<VendorItem>>> GetItemsAsync()
        {
            // Returns an array copy of the values taken at call time.
            return WaitReadyAndGetValueAsync(() => _vendors.Values.ToArray<VendorItem>().ToTryResult<ICollection<VendorItem>>());
        }

        public Task<TryResult<VendorItem>> GetItemByIdAsync(int id)
        {
            return WaitReadyAndGetValueAsync(() => _vendors.TryGetValue(id, out VendorItem vendor)
                ? vendor.ToTryResult()
                : new KeyNotFoundException($"Not found item {id}").ToFailedTryResult<VendorItem>());
        }

        public Task<TryResult<ICollection<VendorItem>>> GetItemsByIdsAsync(IEnumerable<int> ids)
        {
            // Unknown ids are dropped rather than failing the call; for example, ids 1 and 99 with
            // only 1 cached give one vendor.
            return WaitReadyAndGetValueAsync(() => ids
                .Select(id => _vendors.TryGetValue(id, out VendorItem vendor) ? vendor : null)
                .Where(vendor => vendor != null)
                .ToArray<VendorItem>()
                .ToTryResult<ICollection<VendorItem>>());
        }
    }
}
