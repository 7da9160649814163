/*
 * Visibility contract for the Pro filter, with a flag, a change event, and show and hide calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByProVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByPro();
        void HideFilterByPro();
    }
}
