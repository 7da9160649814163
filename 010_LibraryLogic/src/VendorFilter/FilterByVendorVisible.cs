/*
 * Holds whether the vendor filter is shown and raises FilterVisibleChanged when that flag flips.
 * Show and Hide both return early when the flag already has the wanted value, so repeated calls
 * raise no extra events.
 */
namespace Library.Logic.VendorFilter
{
    public class FilterByVendorVisible : IFilterByVendorVisible
    {
        #region properties

        public bool IsFilterVisible { get; private set; }

        #endregion

        #region methods

        public void ShowFilterByVendor()
        {
            if (IsFilterVisible)
            {
                return;
            }

            IsFilterVisible = true;
            FilterVisibleChanged?.Invoke(this, System.EventArgs.Empty);
        }

        public void HideFilterByVendor()
        {
            if (!IsFilterVisible)
            {
                return;
            }

            IsFilterVisible = false;
            FilterVisibleChanged?.Invoke(this, System.EventArgs.Empty);
        }

        #endregion

        #region event handling

        public event System.EventHandler FilterVisibleChanged;

        #endregion
    }
}
