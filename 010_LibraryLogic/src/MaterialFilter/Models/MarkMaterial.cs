using Library.Domain.Models;
using Library.Logic.Filters.Impl;

namespace Library.Logic.MaterialFilter.Models
{
    /// <summary>
    /// A material the user can select in the material filter.
    /// </summary>
    public class MarkMaterial : MarkBase<ItemMaterial>
    {
        public MarkMaterial(ItemMaterial material) : base(material)
        {
        }
    }
}
