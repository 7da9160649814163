using Library.Domain.Models;
using Library.Logic.Filters.Impl;

namespace Library.Logic.VendorFilter.Models
{
    /// <summary>
    /// A vendor the user can select in the vendor filter.
    /// </summary>
    public class MarkVendor : MarkBase<VendorItem>
    {
        public MarkVendor(VendorItem vendor) : base(vendor)
        {
        }
    }
}
