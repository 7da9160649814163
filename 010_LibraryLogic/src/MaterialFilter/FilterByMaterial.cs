/*
 * Material filter on MarksFilterBase with every ItemMaterial value as a mark; selection tracking,
 * events and the delayed deselect all come from the base.
 */
using Library.Domain.Models;
using Library.Logic.Filters.Impl;
using Library.Logic.MaterialFilter.Models;

namespace Library.Logic.MaterialFilter
{
    /// <summary>
    /// Material filter: every material has a mark; the filter is applied while any is selected.
    /// </summary>
    public class FilterByMaterial : MarksFilterBase<MarkMaterial, ItemMaterial>, IFilterByMaterial
    {
        public FilterByMaterial() : base(material => new MarkMaterial(material))
        {
        }

        public IReadOnlyCollection<MarkMaterial> MarkMaterialCollection => Marks;

        /// <summary>
        /// Forwards to the base MarksChanged, which is raised after each SetMarks even when the
        /// material list is the same.
        /// </summary>
        public event EventHandler MarkMaterialCollectionChanged
        {
            add => MarksChanged += value;
            remove => MarksChanged -= value;
        }

        public Task<IReadOnlyCollection<ItemMaterial>> GetSelectedMaterialsAsync() => Task.FromResult(GetSelectedValues());

        public void DeselectAllMaterials() => DeselectAll();

        public void StartDeselectAllMaterialsWithDelay() => StartDeselectWithDelay();

        public void CancelDeselectAllMaterialsWithDelay() => CancelDeselectWithDelay();

        public Task RefreshMaterialMarksAsync(CancellationToken token = default)
        {
            // Each refresh makes new mark objects but keeps the selection of materials still in
            // the enum.
            SetMarks(Enum.GetValues(typeof(ItemMaterial)).Cast<ItemMaterial>());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds the marks only once; when marks already exist, the call returns at once and
        /// leaves the selection untouched.
        /// </summary>
        public Task ShowMaterialMarksAsync(CancellationToken token = default) =>
            Marks.Any() ? Task.CompletedTask : RefreshMaterialMarksAsync(token);
    }
}
