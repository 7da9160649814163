/*
 * Orders VendorItem objects either alphabetically or by Touches in descending order, where equal
 * counts fall back to alphabetical order. The constructor's culture picks the name compared: Name
 * when it equals the neutral ru culture, EnglishName otherwise, both compared ordinally ignoring
 * case. Null sorts before any item.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Library.Domain.Models;

namespace Library.Logic.Comparers.Vendors
{
    public class VendorItemComparer : IComparer<VendorItem>
    {
        private readonly Func<VendorItem, VendorItem, int> _currentComparer;

        private static readonly CultureInfo CultureInfoRu = CultureInfo.GetCultureInfo("ru");

        public VendorItemComparer(SortVendorType sortVendorType, CultureInfo cultureInfo)
        {
            _currentComparer = sortVendorType switch
            {
                SortVendorType.ByPopularity => (x, y) =>
                    x.Touches == y.Touches
                        ? SortByAlphabetically(x, y, cultureInfo)
                        : y.Touches.CompareTo(x.Touches),
                SortVendorType.Alphabetically => (x, y) => SortByAlphabetically(x, y, cultureInfo),
                _ => throw new ArgumentOutOfRangeException(nameof(sortVendorType), sortVendorType, null),
            };
        }

        private static int SortByAlphabetically(VendorItem x, VendorItem y, CultureInfo cultureInfo)
        {
            // This only matches the neutral ru culture; a specific culture such as ru-RU is not
            // equal to it, so it compares by EnglishName.
            return !Equals(cultureInfo, CultureInfoRu)
                ? string.Compare(x.EnglishName, y.EnglishName, StringComparison.OrdinalIgnoreCase)
                : string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
        }

        public int Compare(VendorItem x, VendorItem y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (ReferenceEquals(null, x)) return -1;
            if (ReferenceEquals(null, y)) return 1;
            return _currentComparer(x, y);
        }
    }
}
