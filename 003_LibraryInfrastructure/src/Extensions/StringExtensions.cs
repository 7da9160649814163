namespace Library.Infrastructure.Extensions
{
    using System;
    using System.Globalization;

    public static class StringExtensions
    {
        /// <summary>
        /// Parses with the current culture. Null, empty, non-numeric or out-of-range text throws
        /// InvalidOperationException.
        /// </summary>
        public static int ToInt(this string str)
        {
            if  (!int.TryParse(str, out var result))
            {
                throw new InvalidOperationException("Invalid parse string '" + str + "' as int");
            }

            return result;
        }

        /// <summary>
        /// Null, empty, non-numeric or out-of-range text gives defaultValue.
        /// </summary>
        public static int ToInt(this string str, int defaultValue) =>
            !int.TryParse(str, out var result) ? defaultValue : result;

        /// <summary>
        /// Determines whether objects are equal. Uses ordinal comparer
        /// </summary>
        public static bool IsEquals(this string source, string searchString) =>
            string.Equals(source, searchString, StringComparison.Ordinal);

        /// <summary>
        /// Determines whether objects are equal. Uses ordinal comparer
        /// </summary>
        public static bool IsEqualsIgnoreCase(this string source, string searchString) =>
            string.Equals(source, searchString, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A null or blank str gives false. An empty searchString matches any non-blank str,
        /// because IndexOf returns 0. A null searchString throws ArgumentNullException.
        /// </summary>
        public static bool IsMatchingIgnoreCase(this string str, string searchString) =>
            !string.IsNullOrWhiteSpace(str) && !(str.IndexOf(searchString, StringComparison.OrdinalIgnoreCase) < 0);

        /// <summary>
        /// Indicates whether the specified string is null or an empty string ("").
        /// </summary>
        public static bool IsNullOrEmpty(this string str) => string.IsNullOrEmpty(str);

        public static bool IsNullOrWhiteSpace(this string str) => string.IsNullOrWhiteSpace(str);

        /// <summary>
        /// Whitespace-only text counts as significant here, unlike IsNullOrWhiteSpace.
        /// </summary>
        public static bool IsSignificant(this string str) => !string.IsNullOrEmpty(str);

        public static string? NullIfEmpty(this string str) =>
            string.IsNullOrEmpty(str) ? null : str;

        public static string? NullIfWhiteSpace(this string str) =>
            string.IsNullOrWhiteSpace(str) ? null : str;

        public static string EmptyIfNull(this string str) => str ?? string.Empty;

        /// <summary>
        /// A case sensitive contains statement, which you can pass a different StringComparison argument.
        /// </summary>
        public static bool Contains(this string? str, string value, StringComparison comparison) =>
            str?.IndexOf(value, comparison) >= 0;

        /// <summary>
        /// Unparsable text gives DateTime.MinValue rather than throwing. Invariant culture is the
        /// default. Text without a zone is taken as UTC; text with one is converted to UTC.
        /// </summary>
        public static DateTime ParseAsUtcDateTime(this string str, CultureInfo? cultureInfo = null)
        {
            if (!DateTime.TryParse(str, cultureInfo ?? CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var result))
            {
                return DateTime.MinValue;
            }

            return DateTime.SpecifyKind(result, DateTimeKind.Utc);
        }

        /// <summary>
        /// Case-insensitive. Enum.TryParse also accepts numeric text, including undefined numbers
        /// like "99", and comma-separated names.
        /// </summary>
        public static TEnum ToEnum<TEnum>(this string value) where TEnum : struct, Enum
        {
            if (!Enum.TryParse(value, true, out TEnum result))
            {
                throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }

            return result;
        }

        public static TEnum ToEnum<TEnum>(this string? value, TEnum defaultValue) where TEnum : struct, Enum =>
            !Enum.TryParse(value, true, out TEnum result) ? defaultValue : result;

        /// <summary>
        /// Null, empty or unknown names give null.
        /// </summary>
        public static TEnum? ToNullableEnum<TEnum>(this string value) where TEnum : struct, Enum =>
            !Enum.TryParse(value, true, out TEnum result) ? null : result;
    }
}
