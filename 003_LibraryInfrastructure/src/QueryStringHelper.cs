using System;
using System.Collections.Generic;
using System.Web;
using Library.Infrastructure.Extensions;

namespace Library.Infrastructure
{
    /// <summary>
    /// Предоставляет методы для работы с QueryString.
    /// </summary>
    public static class QueryStringHelper
    {
        /// <summary>
        /// Пытается отформатировать строку в формат URI.
        /// </summary>
        /// <param name="url">Строка, полученная для форматирования.</param>
        /// <param name="result">Строка, полученная в результате форматирования.</param>
        public static bool TryFormatUrl(string url, out string result)
        {
            result = null;
            
            if (url.IsNullOrEmpty())
            {
                return false;
            }

            try
            {
                var builder = new UriBuilder(url);

                result = builder.Uri.AbsoluteUri;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Пытается добавить заданные параметры к QueryString-запросу.
        /// </summary>
        /// <param name="url">Строка, полученная для добавления.</param>
        /// <param name="appendUrlParameters">Параметры добавления.</param>
        /// <param name="result">Строка, полученная в результате добавления.</param>
        public static bool TryAddUrlParameters(string url, IDictionary<string, string> appendUrlParameters, out string result)
        {
            // Empty input counts as success with a null result. TryFormatUrl returns false for the
            // same input.
            if (url.IsNullOrEmpty())
            {
                result = null;
                return true;
            }

            try
            {
                var uriBuilder = new UriBuilder(url);
                var parameters = HttpUtility.ParseQueryString(uriBuilder.Query);

                foreach (var urlParameter in appendUrlParameters)
                {
                    // Only keys not already in the query are added, so existing values win.
                    parameters[urlParameter.Key] ??= urlParameter.Value;
                }

                // The collection's ToString URL-encodes names and values.
                uriBuilder.Query = parameters.ToString().EmptyIfNull();
                result = uriBuilder.Uri.AbsoluteUri;
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }
    }
}
