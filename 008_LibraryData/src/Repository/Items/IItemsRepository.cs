/*
 * Contract for reading and changing catalogue items, implemented by ItemsRepository over the
 * "Items" table. Single-item calls take the item's string id. UpdateItemsAsync takes no ids
 * because each item's own Id is its key.
 */
using Library.Domain.Entities;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library.Data.Repository.Items
{
    public interface IItemsRepository
    {
        Task<TryResult<IEnumerable<Item>>> GetItemsAsync();

        Task<TryResult> AddItemAsync(Item item);

        /// <summary>
        /// Adds many items in one transaction.
        /// </summary>
        Task<TryResult> AddItemsBulkAsync(IEnumerable<Item> items);

        Task<TryResult> UpdateItemAsync(string id, Item item);

        Task<TryResult> UpdateItemsAsync(IEnumerable<Item> items);

        Task<TryResult> DeleteItemAsync(string id);

        Task<TryResult> DeleteItemsAsync(IEnumerable<string> ids);
    }
}
