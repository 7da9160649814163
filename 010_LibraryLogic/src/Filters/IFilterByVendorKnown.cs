/*
 * On/off filter contract like the others, plus IsVendorIdKnown, which accepts a nullable id, so
 * null may also be passed in.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByVendorKnown
    {
        bool IsFilterApplied { get; }
        event EventHandler FilterChanged;
        bool IsVendorIdKnown(int? id);
        void FilterOnlyVendorKnown();
        void CleanFilterOnlyVendorKnown();
        void StartCleanFilterByVendorKnownWithDelay();
        void CancelCleanFilterByVendorKnownWithDelay();
    }
}
