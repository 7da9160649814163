/*
 * Holds whether the has-website filter is shown. ShowFilterByHasWebsite and HideFilterByHasWebsite
 * set the flag and raise FilterVisibleChanged only on a real change, so a repeated call raises
 * nothing.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByHasWebsiteVisible : IFilterByHasWebsiteVisible
{
    public bool IsFilterVisible { get; private set; }
    
    public event EventHandler FilterVisibleChanged;

    public void ShowFilterByHasWebsite()
    {
        if (this.IsFilterVisible)
        {
            return;
        }

        this.IsFilterVisible = true;
        
        // With no subscribers, the null-conditional call does nothing.
        this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
    
    public void HideFilterByHasWebsite()
    {
        if (!this.IsFilterVisible)
        {
            return;
        }

        this.IsFilterVisible = false;
        
        this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
}
