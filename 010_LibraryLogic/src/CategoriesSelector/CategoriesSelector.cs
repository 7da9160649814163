/*
 * Returns the categories of the currently applied category filter as an array wrapped in a
 * TryResult, giving a failed result instead of throwing when no filter is applied.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Logic.Filters;

namespace Library.Logic.CategoriesSelector
{
    /// <seealso cref="CategoriesSelector.ICategoriesSelector" />
    public class CategoriesSelector : ICategoriesSelector
    {
        private readonly IFilterByCategoriesQuery _filterByCategoriesQuery;

        public CategoriesSelector(IFilterByCategoriesQuery filterByCategoriesQuery)
        {
            _filterByCategoriesQuery = filterByCategoriesQuery;
        }

        public async Task<TryResult<IReadOnlyCollection<Domain.Models.CategoryItem>>> GetCategoriesForFilteredCategoriesAsync()
        {
            if (!_filterByCategoriesQuery.IsFilterApplied)
            {
                return new System.InvalidOperationException("Filter must be applied").ToFailedTryResult();
            }

            // ToArray takes a snapshot of the filtered categories, which the return converts to a
            // successful TryResult; exceptions from the query itself propagate instead of becoming
            // a failed result.
            var categories = (await _filterByCategoriesQuery.GetFilteredCategoriesAsync().ConfigureAwait(false)).ToArray();
            return categories;
        }
    }
}
