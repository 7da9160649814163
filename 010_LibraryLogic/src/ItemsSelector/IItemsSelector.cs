/*
 * Selection contract whose four methods each asynchronously return a read-only ModelItem
 * collection wrapped in TryResult. They cover unsorted items, items for several category ids or
 * one collection id (with a flag to include sub-levels), and items for filtered categories.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Infrastructure;

namespace Library.Logic.ItemsSelector
{
    public interface IItemsSelector
    {
        Task<TryResult<IReadOnlyCollection<ModelItem>>> GetItemsWithoutSortingAsync();

        Task<TryResult<IReadOnlyCollection<ModelItem>>> GetItemsByCategoriesAsync(
            IEnumerable<int> categoryIds,
            bool isGetSubCategoriesItems);

        Task<TryResult<IReadOnlyCollection<ModelItem>>> GetItemsByCollectionAsync(
            int collectionId,
            bool isGetSubCollectionsItems);

        Task<TryResult<IReadOnlyCollection<ModelItem>>> GetItemsForFilteredCategoriesAsync();
    }
}
