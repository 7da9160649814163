/*
 * Builds the item lists a caller shows. Items come from the items, categories, collections or
 * item-query sources, pass through the shared filter applier, and then pass through the optional
 * form, vendor and material filters. They are ordered according to the path taken: category lists
 * are sorted either newest first in MyItems mode or by the registry sort type, collection lists by
 * when each item joined the collection, and the all-items and query lists keep the order the
 * filters leave. Failed provider results are passed back through ChangePayload instead of being
 * filtered.
 */
using Library.Data.Providers.Categories;
using Library.Data.Providers.Collections;
using Library.Data.Providers.Items;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Logic.ApplicationMode;
using Library.Logic.Comparers.Models;
using Library.Logic.FormFilter;
using Library.Logic.Filters;
using Library.Logic.ItemsFilterApplyer;
using Library.Logic.MaterialFilter;
using Library.Logic.RegistrySettingsProvider;
using Library.Logic.VendorFilter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Library.Logic.ItemsSelector;
public class ItemsSelector : IItemsSelector
{
	/// <summary>
	/// The filters and providers are held for the object's lifetime; selections and settings are
	/// read from them on each call, not cached here.
	/// </summary>
	private readonly IFilterByForm _filterByForm;
	private readonly IFilterByVendor _filterByVendor;
	private readonly IItemsProvider _itemsProvider;
	private readonly IFilterByMaterial _filterByMaterial;
	private readonly ICategoriesProvider _categoriesProvider;
	private readonly IFilterByItemsQuery _filterByItemsQuery;
	private readonly IItemsFilterApplyer _itemsFilterApplyer;
	private readonly ICollectionsProvider _collectionsProvider;
	private readonly IApplicationModeProvider _applicationModeProvider;
	private readonly IRegistrySettingsProvider _registrySettingsProvider;

    public ItemsSelector(IFilterByForm filterByForm, IFilterByVendor filterByVendor, IItemsProvider itemsProvider, IFilterByMaterial filterByMaterial, ICategoriesProvider categoriesProvider, IFilterByItemsQuery filterByItemsQuery, IItemsFilterApplyer itemsFilterApplyer, ICollectionsProvider collectionsProvider, IApplicationModeProvider applicationModeProvider, IRegistrySettingsProvider registrySettingsProvider)
    {
        this._filterByForm = filterByForm;
        this._filterByVendor = filterByVendor;
        this._itemsProvider = itemsProvider;
        this._filterByMaterial = filterByMaterial;
        this._categoriesProvider = categoriesProvider;
        this._filterByItemsQuery = filterByItemsQuery;
        this._itemsFilterApplyer = itemsFilterApplyer;
        this._collectionsProvider = collectionsProvider;
        this._applicationModeProvider = applicationModeProvider;
        this._registrySettingsProvider = registrySettingsProvider;
    }

	public async Task<TryResult<IReadOnlyCollection<ModelItem>>> GetItemsWithoutSortingAsync()
	{
		var tryGetItemsResult =
			await _itemsProvider.GetItemsAsync().ConfigureAwait(false);
		if (tryGetItemsResult.IsFaulted)
		{
			// A provider fault is returned with its payload type changed, so no filtering runs.
			return tryGetItemsResult.ChangePayload();
		}

		// The application-mode step of the applier is turned on here, unlike the collection path.
		return await GetFilteredItemsAsync(tryGetItemsResult.Value, isApplyCurrentApplicationMode: true).ConfigureAwait(false);
	}

    /// <summary>
    /// Unlike GetItemsWithoutSortingAsync, this path both filters and sorts the items.
    /// </summary>
    public async Task<TryResult<IReadOnlyCollection<ModelItem>>> GetItemsByCategoriesAsync(IEnumerable<int> categoryIds, bool isGetSubCategoriesItems)
    {
        var tryGetItemsResult = await GetItemsByCategoryWithoutSortingAsync(categoryIds, isGetSubCategoriesItems).ConfigureAwait(false);
        if (tryGetItemsResult.IsFaulted)
        {
            return tryGetItemsResult.ChangePayload();
        }

        var items = await GetFilteredAndSortedItemsAsync(tryGetItemsResult.Value).ConfigureAwait(false);

        return items;
    }

	private async Task<TryResult<ICollection<ModelItem>>> GetItemsByCategoryWithoutSortingAsync(IEnumerable<int> categoryIds, bool isGetSubCategoriesItems)
	{
		// Without subcategories, the given ids go straight to the items provider.
		if (isGetSubCategoriesItems is false)
			return await _itemsProvider.GetItemsAsync(categoryIds).ConfigureAwait(false);

        var tryGetItemsByCategoryResult = await _categoriesProvider.GetItemsByIdsAsync(categoryIds).ConfigureAwait(false);
		if (tryGetItemsByCategoryResult.IsFaulted)
			return tryGetItemsByCategoryResult.ChangePayload();

		// With subcategories, the fetched categories are flattened along their Categories
		// children, and the ids of the resulting categories become the query.
		return await _itemsProvider.GetItemsAsync(tryGetItemsByCategoryResult.Value.Flatten(c => c.Categories).Select(c => c.Id)).ConfigureAwait(false);
	}

    public async Task<TryResult<IReadOnlyCollection<ModelItem>>> GetItemsByCollectionAsync(int collectionId, bool isGetSubCollectionsItems)
    {
        var tryGetItemsResult = await GetItemsByCollectionWithoutSortingAsync(collectionId, isGetSubCollectionsItems).ConfigureAwait(false);
        if (tryGetItemsResult.IsFaulted)
        {
            return tryGetItemsResult.ChangePayload();
        }

        var collectionItems = tryGetItemsResult;
        // Collection items are filtered with the application-mode step turned off.
        var items = await GetFilteredItemsAsync(collectionItems.Value.Values.Select(item => item.Item), isApplyCurrentApplicationMode: false).ConfigureAwait(false);

        // Items are ordered by when they were added to the collection, newest first, read by id
        // from the dictionary. Ties fall back to the item's own CreatedAt, newest first. For
        // example, two items added at the same moment come out with the more recently created item
        // first.
        return items
            .OrderByDescending(item => collectionItems.Value[item.Id].CreatedAt)
            .ThenByDescending(item => item.CreatedAt)
            .ToArray();
    }

    /// <summary>
    /// The dictionary maps each item id to its collection entry, so the caller can read the
    /// collection's CreatedAt for every filtered item.
    /// </summary>
    private async Task<TryResult<Dictionary<string, CollectionModelItem>>> GetItemsByCollectionWithoutSortingAsync(int collectionId, bool isGetSubCollectionsItems)
    {
        var tryGetCollectionResult = await _collectionsProvider.GetCollectionAsync(collectionId).ConfigureAwait(false);
        if (tryGetCollectionResult.IsFaulted)
        {
            return tryGetCollectionResult.ChangePayload();
        }

        // An item held by both a collection and one of its subcollections is kept once, as the
        // first collection in the walk holds it.
        return isGetSubCollectionsItems
            ? tryGetCollectionResult.Value.Flatten(c => c.Collections).SelectMany(c => c.Items).GroupBy(item => item.Item.Id).ToDictionary(group => group.Key, group => group.First())
            : tryGetCollectionResult.Value.Items.ToDictionary(item => item.Item.Id);
    }

	/// <returns>Filtered items</returns>
	public async Task<TryResult<IReadOnlyCollection<ModelItem>>> GetItemsForFilteredCategoriesAsync()
	{
		// Calling this before the item-query filter is applied yields a failed result carrying an
		// InvalidOperationException rather than an empty list.
		if (_filterByItemsQuery.IsFilterApplied is false)
			return new InvalidOperationException($"Filter must be applied").ToFailedTryResult();

		var items = await _filterByItemsQuery.GetFilteredItemsAsync().ConfigureAwait(false);
        // The query's items pass through the same filters but are not sorted.
        var filteredItems = await GetFilteredItemsAsync(items, isApplyCurrentApplicationMode: true).ConfigureAwait(false);
		return filteredItems;
	}

	private async Task<ModelItem[]> GetFilteredAndSortedItemsAsync(IEnumerable<ModelItem> items)
	{
		items = await GetFilteredItemsAsync(items, isApplyCurrentApplicationMode: true).ConfigureAwait(false);
        // In MyItems mode the registry sort setting is ignored, and items are shown newest created
        // first.
        if(_applicationModeProvider.ApplicationMode is ApplicationModeType.MyItems)
        {
            return items.OrderByDescending(item => item.CreatedAt).ToArray();
        }

        // Otherwise the order comes from a ModelItemComparer built with the sort type read from
        // the registry settings at call time.
        var sortType = _registrySettingsProvider.SortItemType;
        return items.OrderBy(item => item, new ModelItemComparer(sortType)).ToArray();
    }

    private async Task<ModelItem[]> GetFilteredItemsAsync(IEnumerable<ModelItem> items, bool isApplyCurrentApplicationMode)
    {
        // The shared applier runs first; the form, vendor and material steps below only narrow its
        // output.
        items = await _itemsFilterApplyer.ApplyFiltersAsync(items, isApplyCurrentApplicationMode).ConfigureAwait(false);

        // Each filter is consulted only when it reports itself applied, so an unset filter keeps
        // all items. Set filters combine, so an item must pass every one of them.
        if (await _filterByForm.IsFilterAppliedAsync().ConfigureAwait(false))
		{
			var selectedForms = await _filterByForm.GetSelectedFormsAsync().ConfigureAwait(false);
			// Selections are copied into hash sets so that each per-item check is a set lookup.
			var selectedFormsHashSet = selectedForms.ToHashSet();

			items = items.Where(item => selectedFormsHashSet.Contains(item.ItemForm));
        }


		if (await _filterByVendor.IsFilterAppliedAsync().ConfigureAwait(false))
		{
			var selectedVendors = await _filterByVendor.GetSelectedVendorsAsync().ConfigureAwait(false);
			var selectedVendorsIds = selectedVendors.Select(vendor => vendor.Id).ToHashSet();

			// Vendors are matched by Id, not by object.
			items = items.Where(item => selectedVendorsIds.Contains(item.Vendor.Id));
		}

		if (await _filterByMaterial.IsFilterAppliedAsync().ConfigureAwait(false))
		{
			var selectedMaterials = await _filterByMaterial.GetSelectedMaterialsAsync().ConfigureAwait(false);
			var selectedMaterialsHashSet = selectedMaterials.ToHashSet();

			// An item passes when at least one of its materials is selected. For example, with
			// only Wood selected, an item of Metal and Wood is kept and one of Metal alone is
			// dropped.
			items = items.Where(item => item.ItemMaterials.Any(material => selectedMaterialsHashSet.Contains(material)));
		}

        // The Where steps are lazy; ToArray runs them all once here, after every selection has
        // been loaded.
        return items.ToArray();
    }
}
