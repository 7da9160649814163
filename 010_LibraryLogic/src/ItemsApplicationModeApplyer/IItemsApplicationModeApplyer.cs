/*
 * Asynchronously returns a ModelItem sequence for an ApplicationModeType; the mode parameter is
 * optional and defaults to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Logic.ApplicationMode;

namespace Library.Logic.ItemsApplicationModeApplyer
{
    public interface IItemsApplicationModeApplyer
    {
        Task<IEnumerable<ModelItem>> ApplyApplicationModeAsync(IEnumerable<ModelItem> items, ApplicationModeType? applicationMode = null);
    }
}
