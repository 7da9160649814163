/*
 * Tracks whether the form filter is shown, raising FilterVisibleChanged on each real change;
 * unlike Hide, Show also depends on a configuration flag.
 */
using Library.Common;
using System;

namespace Library.Logic.FormFilter
{
    public class FilterByFormVisible : IFilterByFormVisible
    {
        public bool IsFilterVisible { get; private set; }

        public event EventHandler FilterVisibleChanged;

        public void ShowFilterByForm()
        {
            // When ConfigurationTokens.IsFilterByFormVisible is false, Show does nothing, while
            // Hide ignores that flag so an already shown filter can still be hidden.
            if(IsFilterVisible || !ConfigurationTokens.IsFilterByFormVisible) return;
            IsFilterVisible = true;
            this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        public void HideFilterByForm()
        {
            if(!IsFilterVisible) return;
            IsFilterVisible = false;
            this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);

        }
    }
}
