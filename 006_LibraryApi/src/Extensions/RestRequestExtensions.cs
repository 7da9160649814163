using System;
using System.Collections.Generic;
using System.Globalization;
using Pri.LongPath;
using RestSharp;

namespace Library.Api.Extensions
{
    /// <summary>
    /// Request helpers that leave a null value out of the request. Values are written in the
    /// invariant culture, bools as True/False and enums as their numbers.
    /// </summary>
    public static class RestRequestExtensions
    {
        public static RestRequest AddQueryParameterIfNotNull(this RestRequest request, string name, object? value)
        {
            return value is null ? request : request.AddQueryParameter(name, ToText(value));
        }

        public static RestRequest AddParameterIfNotNull(this RestRequest request, string name, object? value)
        {
            return value is null ? request : request.AddParameter(name, ToText(value));
        }

        /// <summary>
        /// Each value is sent under the same name; null values inside the list are skipped too.
        /// </summary>
        public static RestRequest AddParametersIfNotNull<T>(this RestRequest request, string name, IEnumerable<T>? values)
        {
            if (values is null)
            {
                return request;
            }

            foreach (var value in values)
            {
                request.AddParameterIfNotNull(name, value);
            }

            return request;
        }

        public static RestRequest AddFileIfNotNull(this RestRequest request, string name, FileInfo? file)
        {
            return file is null ? request : request.AddFile(name, file.FullName);
        }

        public static RestRequest AddFilesIfNotNull(this RestRequest request, string name, IEnumerable<FileInfo>? files)
        {
            if (files is null)
            {
                return request;
            }

            foreach (var file in files)
            {
                request.AddFileIfNotNull(name, file);
            }

            return request;
        }

        private static string ToText(object value)
        {
            if (value is Enum)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
