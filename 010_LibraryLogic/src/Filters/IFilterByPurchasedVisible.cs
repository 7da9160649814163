/*
 * Visibility contract for the purchased filter, with a flag, a change event, and show and hide
 * calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByPurchasedVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByPurchased();
        void HideFilterByPurchased();
    }
}
