/*
 * Exposes one visibility state for the all-items category, backed by a single
 * AllowerWithCounterHelper. VisibleAsync asks it to allow, CollapseAsync asks it to disallow, and
 * IsVisible and VisibleChanged pass through the helper's state and change event.
 */
using System;
using System.Threading.Tasks;
using Library.Logic.Helpers;

namespace Library.Logic.Buttons
{
    using EventHandler = System.EventHandler;

    /// <seealso cref="Buttons.IAllItemsCategoryVisibilityProvider" />
    public class AllItemsCategoryVisibilityProvider : IAllItemsCategoryVisibilityProvider
    {
        private readonly AllowerWithCounterHelper _collapseButtonHelper = new AllowerWithCounterHelper();

        public bool IsVisible => _collapseButtonHelper.IsAllowed;

        /// <summary>
        /// Handlers are attached to the helper's own AllowedChanged, so the helper raises them with
        /// whatever sender it passes.
        /// </summary>
        public event EventHandler VisibleChanged
        {
            add => _collapseButtonHelper.AllowedChanged += value;
            remove => _collapseButtonHelper.AllowedChanged -= value;
        }

        public Task VisibleAsync()
        {
            return _collapseButtonHelper.AllowAsync();
        }

        public Task CollapseAsync()
        {
            return _collapseButtonHelper.DisallowAsync();
        }
    }
}
