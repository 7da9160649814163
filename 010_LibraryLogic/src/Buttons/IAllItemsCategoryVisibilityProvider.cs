using System;
using System.Threading.Tasks;

namespace Library.Logic.Buttons
{
    /// <summary>
    /// Visibility of the "all items" category; each VisibleAsync is paired with one CollapseAsync.
    /// </summary>
    public interface IAllItemsCategoryVisibilityProvider
    {
        bool IsVisible { get; }
        event EventHandler VisibleChanged;
        Task VisibleAsync();
        Task CollapseAsync();
    }
}
