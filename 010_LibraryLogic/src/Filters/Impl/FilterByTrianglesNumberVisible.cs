/*
 * Holds whether the triangles-number filter is shown. ShowFilterByTrianglesNumber and
 * HideFilterByTrianglesNumber raise FilterVisibleChanged only when the flag actually changes, and
 * a repeated call returns early without raising it.
 */
namespace Library.Logic.Filters.Impl;

public class FilterByTrianglesNumberVisible : IFilterByTrianglesNumberVisible
{
    public bool IsFilterVisible { get; private set; }
    
    public event EventHandler FilterVisibleChanged;

    public void ShowFilterByTrianglesNumber()
    {
        if (this.IsFilterVisible)
        {
            return;
        }

        this.IsFilterVisible = true;
        
        this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
    
    public void HideFilterByTrianglesNumber()
    {
        if (!this.IsFilterVisible)
        {
            return;
        }

        this.IsFilterVisible = false;
        
        this.FilterVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
}
