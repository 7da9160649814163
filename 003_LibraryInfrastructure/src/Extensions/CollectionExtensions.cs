using System.Collections.Generic;
using System.Linq;

namespace Library.Infrastructure.Extensions
{
    /// <summary> методы расширения для коллекции </summary>
    public static class CollectionExtensions
    {
        /// <summary> Вернуть <paramref name="item" /> как IEnumerable</summary>
        public static IEnumerable<T> AsEnumerable<T>(this T item) {
            // Lazily yields one element, so a null item gives a sequence holding null.
            yield return item;
        }

        /// <summary> Вернуть <paramref name="item" /> как массив</summary>
        public static T[] AsArray<T>(this T item) {
            return new[] { item };
        }

        /// <summary>
        /// Разделить коллекцию на части по <paramref name="partSize"></paramref>
        /// </summary>
        public static IEnumerable<IEnumerable<T>> SplitOnParts<T>(this ICollection<T> values, int partSize) {
            // Ceiling division: 10 items with partSize 3 give 3 + 1 = 4 parts. A partSize of 0
            // throws DivideByZeroException.
            var partCount = (values.Count / partSize) + ((values.Count % partSize != 0) ? 1 : 0);

            for (var i = 0; i < partCount; i++) {

                // Parts are lazy Skip/Take views, so changing the collection before they are
                // enumerated changes their contents.
                yield return values.Skip(partSize * i).Take(partSize);
            }
        }
    }
}
