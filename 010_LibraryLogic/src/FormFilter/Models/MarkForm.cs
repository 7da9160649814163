using Library.Domain.Models;
using Library.Logic.Filters.Impl;

namespace Library.Logic.FormFilter.Models
{
    /// <summary>
    /// A form the user can select in the form filter.
    /// </summary>
    public class MarkForm : MarkBase<ItemForm>
    {
        public MarkForm(ItemForm form) : base(form)
        {
        }
    }
}
