/*
 * Visibility contract for the personal filter, with a flag, a change event, and show and hide
 * calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByPersonalVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByPersonal();
        void HideFilterByPersonal();
    }
}
