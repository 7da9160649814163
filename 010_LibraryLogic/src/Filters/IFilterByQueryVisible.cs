/*
 * Visibility contract for the query filter, with a flag, a change event, and show and hide calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByQueryVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByQuery();
        void HideFilterByQuery();
    }
}
