/*
 * Visibility contract for the material filter, with a flag, a change event, and show and hide
 * calls.
 */
using System;

namespace Library.Logic.MaterialFilter
{
    public interface IFilterByMaterialVisible
    {
        bool IsFilterVisible { get; }
        event EventHandler FilterVisibleChanged;
        void ShowFilterByMaterial();
        void HideFilterByMaterial();
    }
}
