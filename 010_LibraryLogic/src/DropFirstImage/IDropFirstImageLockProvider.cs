using System;
using System.Threading.Tasks;

namespace Library.Logic.DropFirstImage
{
    /// <summary>
    /// Gates dropping the first image; the change event fires on allow and disallow.
    /// </summary>
    public interface IDropFirstImageLockProvider
    {
        bool IsDropFirstImageAllowed { get; }
        event EventHandler DropFirstImageAllowedChanged;
        Task AllowAsync();
        Task DisallowAsync();
    }
}
