/*
 * Visibility contract for the owned filter, with a flag, a change event, and show and hide calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByOwnedVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByOwned();
        void HideFilterByOwned();
    }
}
