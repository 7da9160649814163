/*
 * Renders an enum value as the decimal text of its Int32 conversion, so a member with value 4
 * gives "4".
 */
namespace Library.Infrastructure.Extensions
{
    using System;

    public static class EnumExtensions
    {
        public static string ToStringAsInt<TEnum>(this TEnum value) where TEnum : Enum =>
            Convert.ToInt32(value).ToString();
    }
}
