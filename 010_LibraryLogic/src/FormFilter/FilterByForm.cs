/*
 * Form filter built on MarksFilterBase: the marks are ItemForm values, and the base handles
 * selection, events and the delayed deselect.
 */
using Library.Domain.Models;
using Library.Logic.Filters.Impl;
using Library.Logic.FormFilter.Models;

namespace Library.Logic.FormFilter
{
    /// <summary>
    /// Form filter: every form but None has a mark; the filter is applied while any is selected.
    /// </summary>
    public class FilterByForm : MarksFilterBase<MarkForm, ItemForm>, IFilterByForm
    {
        public FilterByForm() : base(form => new MarkForm(form))
        {
        }

        public IReadOnlyCollection<MarkForm> MarkFormCollection => Marks;

        /// <summary>
        /// Forwards subscribers to the base MarksChanged, which fires after every SetMarks, even
        /// when the set of forms is unchanged.
        /// </summary>
        public event EventHandler MarkFormCollectionChanged
        {
            add => MarksChanged += value;
            remove => MarksChanged -= value;
        }

        public Task<IReadOnlyCollection<ItemForm>> GetSelectedFormsAsync() => Task.FromResult(GetSelectedValues());

        public void DeselectAllForms() => DeselectAll();

        public void StartDeselectAllFormsWithDelay() => StartDeselectWithDelay();

        public void CancelDeselectAllFormsWithDelay() => CancelDeselectWithDelay();

        public Task RefreshFormMarksAsync(CancellationToken token = default)
        {
            // Each refresh builds new mark objects, so bound views get new instances while the
            // selection carries over by value.
            SetMarks(Enum.GetValues(typeof(ItemForm)).Cast<ItemForm>().Where(form => form != ItemForm.None));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds the marks only on first show; later calls keep the existing marks and their
        /// selection.
        /// </summary>
        public Task ShowFormMarksAsync(CancellationToken token = default) =>
            Marks.Any() ? Task.CompletedTask : RefreshFormMarksAsync(token);
    }
}
