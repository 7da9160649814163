/*
 * Exposes whether item drag and drop is allowed, together with a change event and asynchronous
 * allow and disallow calls.
 */
using System;
using System.Threading.Tasks;

namespace Library.Logic.ItemDragAndDrop
{
    public interface IItemDragAndDropLockProvider
    {
        bool IsItemDragAndDropAllowed { get; }
        event EventHandler ItemDragAndDropAllowedChanged;
        Task AllowAsync();
        Task DisallowAsync();
    }
}
