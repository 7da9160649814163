/*
 * Exposes vendor filter visibility, show and hide calls, and a change event.
 */
namespace Library.Logic.VendorFilter
{
    using System;

    public interface IFilterByVendorVisible
    {
        bool IsFilterVisible { get; }

        event EventHandler FilterVisibleChanged;

        void ShowFilterByVendor();

        void HideFilterByVendor();
    }
}
