/*
 * Exposes whether image drag and drop is allowed, together with a change event and asynchronous
 * allow and disallow calls.
 */
using System;
using System.Threading.Tasks;

namespace Library.Logic.ImageDragAndDrop
{
    public interface IImageDragAndDropLockProvider
    {
        bool IsImageDragAndDropAllowed { get; }
        event EventHandler ImageDragAndDropAllowedChanged;
        Task AllowAsync();
        Task DisallowAsync();
    }
}
