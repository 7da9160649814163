/*
 * Orders ModelItem objects by a sort mode fixed in the constructor: newest first, oldest first, or
 * most Touches first with newer items winning ties. Compare puts null before any item and breaks
 * any remaining tie by ordinal, case-sensitive Name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Library.Domain.Models;

namespace Library.Logic.Comparers.Models
{
    public class ModelItemComparer : IComparer<ModelItem>
    {
        private readonly Func<ModelItem, ModelItem, int> _itemComparer;

        public ModelItemComparer(SortItemType sortItemType)
        {
            // The descending modes swap the arguments: if x was created later than y,
            // y.CreatedAt.CompareTo(x.CreatedAt) is negative, so NewFirst puts x first.
            _itemComparer = sortItemType switch
            {
                SortItemType.NewFirst => (x, y) => y.CreatedAt.CompareTo(x.CreatedAt),
                SortItemType.OldFirst => (x, y) => x.CreatedAt.CompareTo(y.CreatedAt),
                SortItemType.PopularFirst => (x, y) =>
                    TryCompare(y.Touches, x.Touches, out var result)
                        ? result
                        : y.CreatedAt.CompareTo(x.CreatedAt),
                _ => throw new ArgumentOutOfRangeException(nameof(sortItemType), sortItemType, null),
            };
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool TryCompare(IComparable firstValue, IComparable secondValue, out int result)
        {
            return (result = firstValue.CompareTo(secondValue)) != 0;
        }

        public int Compare(ModelItem x, ModelItem y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (ReferenceEquals(null, x)) return -1;
            if (ReferenceEquals(null, y)) return 1;
            var result = _itemComparer(x, y);
            return result == 0 ? string.Compare(x.Name, y.Name, StringComparison.Ordinal) : result;
        }
    }
}
