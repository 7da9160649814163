/*
 * Holds whether the sorting control is shown. ShowSorting and HideSorting raise
 * SortingVisibleChanged only when IsSortingVisible actually changes, so calling either one twice
 * raises the event at most once.
 */
namespace Library.Logic.Filters.Impl;

public class SortingVisible : ISortingVisible
{
    public bool IsSortingVisible { get; private set; }

    public event EventHandler SortingVisibleChanged;

    public void ShowSorting()
    {
        if (this.IsSortingVisible)
        {
            return;
        }

        this.IsSortingVisible = true;
        
        this.SortingVisibleChanged?.Invoke(this, EventArgs.Empty);
    }

    public void HideSorting()
    {
        if (!this.IsSortingVisible)
        {
            return;
        }
        
        this.IsSortingVisible = false;
        
        // With no subscribers, the null-conditional call does nothing.
        this.SortingVisibleChanged?.Invoke(this, EventArgs.Empty);
    }
}
