/*
 * Holds whether the personal filter is shown. Each show or hide call checks the current flag
 * first, so FilterVisibleChanged fires once per real change and never for a repeated request.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByPersonalVisible : IFilterByPersonalVisible
{
    public bool IsFilterVisible { get; private set; }
    
    public event EventHandler FilterVisibleChanged;

    public void ShowFilterByPersonal()
    {
        if (this.IsFilterVisible)
        {
            return;
        }

        this.IsFilterVisible = true;
        
        this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
    
    public void HideFilterByPersonal()
    {
        if (!this.IsFilterVisible)
        {
            return;
        }

        this.IsFilterVisible = false;
        
        this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
}
