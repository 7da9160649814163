/*
 * Holds the visibility of the free-items filter; Show and Hide are idempotent and notify
 * FilterVisibleChanged only when the flag actually flips.
 */
using System;

namespace Library.Logic.Filters.Impl
{
    public class FilterByFreeVisible : IFilterByFreeVisible
    {
        public bool IsFilterVisible { get; private set; }

        public event EventHandler FilterVisibleChanged;

        public void ShowFilterByFree()
        {
            if (IsFilterVisible) return;
            IsFilterVisible = true;
            // Handlers run after the flag changes and see the updated value.
            this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        public void HideFilterByFree()
        {
            if (!IsFilterVisible) return;
            IsFilterVisible = false;
            this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);

        }
    }

}
