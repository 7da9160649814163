/*
 * Asynchronously filters a ModelItem sequence, with a flag that decides whether the current
 * application mode is applied as well.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Domain.Models;

namespace Library.Logic.ItemsFilterApplyer
{
    public interface IItemsFilterApplyer
    {
        Task<IEnumerable<ModelItem>> ApplyFiltersAsync(IEnumerable<ModelItem> items, bool isApplyCurrentApplicationMode);
    }
}
