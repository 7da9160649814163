/*
 * Visibility contract for the paid filter, with a flag, a change event, and show and hide calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByPaidVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByPaid();
        void HideFilterByPaid();
    }
}
