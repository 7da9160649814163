/*
 * Material filter contract that mirrors the form filter. It exposes a read-only MarkMaterial
 * collection with its own change event, an asynchronous applied check, and asynchronous retrieval
 * of the selected ItemMaterial values. It also has a synchronous deselect with a cancellable
 * delayed variant, and refresh and show calls for the marks that accept an optional cancellation
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Logic.MaterialFilter.Models;

namespace Library.Logic.MaterialFilter
{
    public interface IFilterByMaterial
    {
        event EventHandler FilterChanged;
        event EventHandler MarkMaterialCollectionChanged;
        IReadOnlyCollection<MarkMaterial> MarkMaterialCollection { get; }
        Task<bool> IsFilterAppliedAsync();
        Task<IReadOnlyCollection<ItemMaterial>> GetSelectedMaterialsAsync();
        void DeselectAllMaterials();
        void StartDeselectAllMaterialsWithDelay();
        void CancelDeselectAllMaterialsWithDelay();
        Task RefreshMaterialMarksAsync(CancellationToken token = default);
        Task ShowMaterialMarksAsync(CancellationToken token = default);
    }
}
