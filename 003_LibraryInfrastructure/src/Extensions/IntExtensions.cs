/*
 * Converts ints and nullable ints to enum values, checking with Enum.IsDefined first so that only
 * named values get through. The overloads differ in what an undefined or null input gives: an
 * ArgumentOutOfRangeException, a default the caller supplies, or null.
 */
namespace Library.Infrastructure.Extensions
{
    using System;

    public static class IntExtensions
    {
        /// <summary>
        /// Only exact named values count, so for a [Flags] enum a combination such as 3, made of
        /// members 1 and 2, fails. TEnum has no Enum constraint here, and Enum.IsDefined throws
        /// ArgumentException when TEnum is not an enum or its underlying type is not Int32.
        /// </summary>
        public static bool IsEnumDefined<TEnum>(this int value) => Enum.IsDefined(typeof(TEnum), value);

        public static TEnum ToEnum<TEnum>(this int value) where TEnum : Enum
        {
            if (!IsEnumDefined<TEnum>(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }

            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }

        public static TEnum ToEnum<TEnum>(this int? value) where TEnum : Enum
        {
            // A null input fails the HasValue check first, so IsEnumDefined is never called with
            // it.
            if (!value.HasValue || !IsEnumDefined<TEnum>(value.Value))
            {
                throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }

            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }

        /// <summary>
        /// For an enum with members 1 and 2, calling this on 5 returns defaultValue instead of
        /// throwing.
        /// </summary>
        public static TEnum ToEnum<TEnum>(this int value, TEnum defaultValue) where TEnum : struct, Enum
        {
            if (!IsEnumDefined<TEnum>(value))
            {
                return defaultValue;
            }

            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }

        /// <summary>
        /// An undefined value gives null, so callers can tell "no match" apart from any real
        /// member.
        /// </summary>
        public static TEnum? ToNullableEnum<TEnum>(this int value) where TEnum : struct, Enum
        {
            if (!IsEnumDefined<TEnum>(value))
            {
                return null;
            }

            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }

        public static TEnum ToEnum<TEnum>(this int? value, TEnum defaultValue) where TEnum : struct, Enum
        {
            if (!value.HasValue || !IsEnumDefined<TEnum>(value.Value))
            {
                return defaultValue;
            }

            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }

        public static TEnum? ToNullableEnum<TEnum>(this int? value) where TEnum : struct, Enum
        {
            if (!value.HasValue || !IsEnumDefined<TEnum>(value.Value))
            {
                return null;
            }

            return (TEnum)Enum.ToObject(typeof(TEnum), value);
        }
    }
}
