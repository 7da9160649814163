/*
 * Sorting visibility contract, with a flag, a change event, and show and hide calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface ISortingVisible
    {
        bool IsSortingVisible { get; }
        event EventHandler SortingVisibleChanged;
        void ShowSorting();
        void HideSorting();
    }
}
