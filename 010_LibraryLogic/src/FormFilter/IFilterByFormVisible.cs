/*
 * Visibility contract for the form filter, with a flag, a change event, and show and hide calls.
 */
using System;

namespace Library.Logic.FormFilter
{
    public interface IFilterByFormVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByForm();
        void HideFilterByForm();
    }
}
