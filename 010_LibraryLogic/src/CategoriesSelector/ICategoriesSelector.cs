using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Infrastructure;

namespace Library.Logic.CategoriesSelector
{
    /// <summary>
    /// Categories of the items found by the active search query.
    /// </summary>
    public interface ICategoriesSelector
    {
        Task<TryResult<IReadOnlyCollection<CategoryItem>>> GetCategoriesForFilteredCategoriesAsync();
    }
}
