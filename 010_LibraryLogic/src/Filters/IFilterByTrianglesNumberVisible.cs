/*
 * Visibility contract for the triangles-number filter, with a flag, a change event, and show and
 * hide calls.
 */
using System;

namespace Library.Logic.Filters
{
    public interface IFilterByTrianglesNumberVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByTrianglesNumber();
        void HideFilterByTrianglesNumber();
    }
}
