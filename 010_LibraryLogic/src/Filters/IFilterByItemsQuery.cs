/*
 * Contract for a query-based item filter: FilterItemsByQueryAsync takes text, color indexes, an
 * image file, an optional category id, a token and an optional cancellation token, and
 * GetFilteredItemsAsync returns a read-only ModelItem collection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Domain.Models;

namespace Library.Logic.Filters
{
    public interface IFilterByItemsQuery
    {
        bool IsFilterApplied { get; }
        bool IsFilterByImageApplied { get; }
        event EventHandler FilterChanged;
        Task<IReadOnlyCollection<ModelItem>> GetFilteredItemsAsync();
        Task FilterItemsByQueryAsync(string query, int[] colorIndexes, string imageFile, int? categoryId, string token, CancellationToken cancellationToken = default);
        Task CleanFilteredItemsAsync();
    }
}
