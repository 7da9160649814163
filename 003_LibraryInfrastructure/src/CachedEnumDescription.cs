using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Library.Infrastructure
{
    /// <summary>
    /// Кэширует описание перечислений. 
    /// </summary>
    public static class CachedEnumDescription<T>
        where T : struct, IConvertible
    {
        /// <summary>
        /// Filled once per T in the static constructor and only read afterwards, so concurrent
        /// reads need no locking.
        /// </summary>
        private static readonly Dictionary<T, string> CachedDescriptions;

        static CachedEnumDescription()
        {
            // The generic constraint also admits structs that are not enums. This check rejects
            // them, and the failure then surfaces as a TypeInitializationException on every use of
            // this T.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
            
            // Members that share one value are one key.
            CachedDescriptions = Enum.GetValues(typeof(T))
                .Cast<T>()
                .Distinct()
                .ToDictionary(smiType => smiType, GetDescription);
        }

        /// <summary>
        /// Возвращает описания всех элементов перечисления.
        /// </summary>
        public static IReadOnlyDictionary<T, string> GetAll()
        {
            return CachedDescriptions;
        }

        /// <summary>
        /// Возвращает описание элемента перечисления.
        /// </summary>
        /// <param name="enumValue">Элемент перечисления.</param>
        public static string Get(T enumValue)
        {
            // A value that is not a named member, such as an integer cast to T, is not in the
            // cache and yields null.
            CachedDescriptions.TryGetValue(enumValue, out var result);
            return result;
        }

        /// <summary>
        /// Возвращает описание значения элемента перечисления без использования кэша.
        /// </summary>
        /// <param name="enumValue">Элемент перечисления.</param>
        private static string GetDescription(T enumValue)
        {
            // The member name is the fallback when no DescriptionAttribute is present.
            var result = enumValue.ToString(CultureInfo.InvariantCulture);

            var attributes = enumValue.GetType()
                .GetField(enumValue.ToString(CultureInfo.InvariantCulture))
                .GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
            {
                // Only the first attribute is used, and inherited ones are not looked at.
                result = ((DescriptionAttribute)attributes[0]).Description;
            }

            return result;
        }
    }

    /// <summary>
    /// Кэширует описание перечислений. 
    /// </summary>
    public static class CachedEnumDescription
    {
        /// <summary>
        /// Возвращает описание значения элемента перечисления.
        /// </summary>
        public static string GetCachedDescription<T>(this T enumValue)
            where T : struct, IConvertible
        {
            return CachedEnumDescription<T>.Get(enumValue);
        }
    }
}
