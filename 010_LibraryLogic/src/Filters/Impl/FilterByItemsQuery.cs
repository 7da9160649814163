/*
 * Runs a server search by text, colours, image and category, resolves the ids it finds through the
 * items provider, and keeps those items as the filtered items; the filtered categories are derived
 * from them. Each search replaces the previous result and raises FilterChanged, and the filter
 * stays applied until CleanFilteredItemsAsync.
 */
using Library.Data.Providers.Items;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;
using Library.Services.Items;

namespace Library.Logic.Filters.Impl;

/// <summary>
/// Search by text, colours, image and category on the server; the items found are the cached
/// ones, in the order the server ranks them, and their categories are the filtered categories.
/// </summary>
public class FilterByItemsQuery : IFilterByItemsQuery, IFilterByCategoriesQuery
{
    private readonly IItemsService _itemsService;
    private readonly IItemsProvider _itemsProvider;

    /// <summary>
    /// Starts empty, so both getters return empty sequences before the first search.
    /// </summary>
    private IReadOnlyCollection<ModelItem> _filteredItems = Array.Empty<ModelItem>();

    public FilterByItemsQuery(IItemsService itemsService, IItemsProvider itemsProvider)
    {
        _itemsService = itemsService;
        _itemsProvider = itemsProvider;
    }

    public bool IsFilterApplied { get; private set; }

    public bool IsFilterByImageApplied { get; private set; }

    public event EventHandler FilterChanged;

    public Task<IReadOnlyCollection<ModelItem>> GetFilteredItemsAsync() => Task.FromResult(_filteredItems);

    public Task<IEnumerable<CategoryItem>> GetFilteredCategoriesAsync()
    {
        // Gives one category per distinct id, using the first item's instance, in the order the
        // items first show it; items without a category are skipped, and the query runs over the
        // array held at call time.
        return Task.FromResult(_filteredItems
            .Where(item => item.Category != null)
            .GroupBy(item => item.Category.Id)
            .Select(group => group.First().Category));
    }

    /// <summary>
    /// A failed search throws and leaves the filter as it was.
    /// </summary>
    public async Task FilterItemsByQueryAsync(string query, int[] colorIndexes, string imageFile, int? categoryId, string token, CancellationToken cancellationToken = default)
    {
        var searchResult = await _itemsService.SearchAsync(token, categoryId, query, colorIndexes, imageFile, cancellationToken).ConfigureAwait(false);
        // Distinct keeps the first position of each id, so the server's ranking survives duplicate
        // hits.
        var foundItems = searchResult.GetValueOrThrow().Select(item => item.Id).Distinct().ToArray();
        var itemsResult = await _itemsProvider.GetItemsByIdsAsync(foundItems).ConfigureAwait(false);
        // ToDictionary throws if the provider returns the same id twice.
        var items = itemsResult.GetValueOrThrow().ToDictionary(item => item.Id);

        // Walks the ranked ids rather than the dictionary so server order is kept, and drops ids
        // the provider did not return; for example, ids 7, 3, 9 with 9 missing give items 7 and 3.
        _filteredItems = foundItems.Where(items.ContainsKey).Select(id => items[id]).ToArray();
        IsFilterApplied = true;
        IsFilterByImageApplied = imageFile.IsSignificant();
        // Because of ConfigureAwait(false), this event may be raised off the caller's
        // synchronization context.
        FilterChanged?.Invoke(this, EventArgs.Empty);
    }

    public Task CleanFilteredItemsAsync()
    {
        // Cleaning a filter that is not applied does nothing and raises no event.
        if (IsFilterApplied)
        {
            _filteredItems = Array.Empty<ModelItem>();
            IsFilterApplied = false;
            IsFilterByImageApplied = false;
            FilterChanged?.Invoke(this, EventArgs.Empty);
        }

        return Task.CompletedTask;
    }
}
