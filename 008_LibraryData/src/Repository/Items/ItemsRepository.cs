/*
 * Reads and writes the "Items" table through the base repository, matching rows by "Id = @k0". The
 * single and bulk updates differ in their key: UpdateItemAsync uses the id argument for its one
 * item, while UpdateItemsAsync takes each item's own Id.
 */
using Library.Data.Database;
using Library.Domain.Entities;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Library.Data.Repository.Items
{
    public class ItemsRepository : BaseRepository<Item>, IItemsRepository
    {
        public ItemsRepository(IDatabase database) : base(database, "Items")
        {
        }

        public Task<TryResult<IEnumerable<Item>>> GetItemsAsync() => SelectAsync();

        public Task<TryResult> AddItemAsync(Item item) => InsertAsync(new[] { item });

        public Task<TryResult> AddItemsBulkAsync(IEnumerable<Item> items) => InsertAsync(items);

        public Task<TryResult> UpdateItemAsync(string id, Item item) => UpdateAsync("Id = @k0", new[] { item }, _ => new object[] { id });

        public Task<TryResult> UpdateItemsAsync(IEnumerable<Item> items) => UpdateAsync("Id = @k0", items, item => new object[] { item.Id });

        public Task<TryResult> DeleteItemAsync(string id) => DeleteAsync("Id = @k0", id);

        /// <summary>
        /// Each id is wrapped in its own one-element key array, so the condition is applied once
        /// per id.
        /// </summary>
        public Task<TryResult> DeleteItemsAsync(IEnumerable<string> ids) => DeleteAsync("Id = @k0", ids.Select(id => new object[] { id }));
    }
}
