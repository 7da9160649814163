using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Domain.Models;

namespace Library.Logic.Filters
{
    /// <summary>
    /// Categories holding the items found by the search query filter.
    /// </summary>
    public interface IFilterByCategoriesQuery
    {
        bool IsFilterApplied { get; }
        Task<IEnumerable<CategoryItem>> GetFilteredCategoriesAsync();
    }
}
