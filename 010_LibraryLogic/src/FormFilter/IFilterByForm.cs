/*
 * Form filter contract that exposes a read-only MarkForm collection with its own change event, an
 * asynchronous applied check, and asynchronous retrieval of the selected ItemForm values. It also
 * has a synchronous deselect call with a cancellable delayed variant, and refresh and show calls
 * for the marks that accept an optional cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Logic.FormFilter.Models;

namespace Library.Logic.FormFilter
{
    public interface IFilterByForm
    {
        event EventHandler FilterChanged;
        event EventHandler MarkFormCollectionChanged;
        IReadOnlyCollection<MarkForm> MarkFormCollection { get; }
        Task<bool> IsFilterAppliedAsync();
        Task<IReadOnlyCollection<ItemForm>> GetSelectedFormsAsync();
        void DeselectAllForms();
        void StartDeselectAllFormsWithDelay();
        void CancelDeselectAllFormsWithDelay();
        Task RefreshFormMarksAsync(CancellationToken token = default);
        Task ShowFormMarksAsync(CancellationToken token = default);
    }
}
