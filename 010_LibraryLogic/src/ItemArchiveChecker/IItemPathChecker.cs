/*
 * Asynchronously produces a CheckPathResult for an archive path, given the item's ItemType.
 */
using System.Threading.Tasks;
using Library.Domain.Models;

namespace Library.Logic.ItemArchiveChecker
{
    public interface IItemPathChecker
    {
        Task<CheckPathResult> GetCheckPathResultAsync(ItemType itemType, string archivePath);
    }
}
