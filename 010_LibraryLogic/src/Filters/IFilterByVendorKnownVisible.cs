/*
 * Visibility contract for the vendor-known filter, with a flag, a change event, and show and hide
 * calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByVendorKnownVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByVendorKnown();
        void HideFilterByVendorKnown();
    }
}
