/*
 * Tracks whether the paid filter is visible. Show and hide calls raise FilterVisibleChanged only
 * when the flag actually changes, and they return early when it already has the requested value.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByPaidVisible : IFilterByPaidVisible
{
    public bool IsFilterVisible { get; private set; }
    
    public event EventHandler FilterVisibleChanged;

    public void ShowFilterByPaid()
    {
        if (this.IsFilterVisible)
        {
            return;
        }

        this.IsFilterVisible = true;
        
        this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
    
    public void HideFilterByPaid()
    {
        if (!this.IsFilterVisible)
        {
            return;
        }

        this.IsFilterVisible = false;
        
        this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
}
