/*
 * Helpers for moving between TryResult forms: dropping or converting a payload while keeping its
 * exception, wrapping a value or an exception, and picking the first failure from a list of
 * results.
 */
namespace Library.Infrastructure.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TryResultExtensions
    {
        /// <summary>
        /// Builds a new untyped TryResult from result.Exception alone.
        /// </summary>
        public static TryResult ChangePayload(this TryResult result) => new (result.Exception);

        public static TryResult ChangePayload<TSourceValue>(this TryResult<TSourceValue> result) =>
            new (result.Exception);

        /// <summary>
        /// convert runs only on success; a faulted result passes its exception on, and convert is
        /// never called.
        /// </summary>
        public static TryResult<TDestinationValue> ChangePayload<TSourceValue, TDestinationValue>(
            this TryResult<TSourceValue> result,
            Func<TSourceValue, TDestinationValue> convert) =>
            result.IsFaulted
                ? new (result.Exception)
                : new (convert(result.Value));

        public static TryResult<TDestinationValue> ToTryResult<TDestinationValue>(this TDestinationValue value) =>
            new (value);

        public static TryResult ToFailedTryResult(this Exception exception) => new (exception);

        public static TryResult<TDestinationValue> ToFailedTryResult<TDestinationValue>(this Exception exception) =>
            new (exception);

        /// <summary>
        /// Returns the first faulted result in order, or TryResult.Success when none failed, an
        /// empty list included. First stops enumerating at that failure, so later items are not
        /// examined.
        /// </summary>
        public static TryResult GetFirstFailedOrSuccess(this IEnumerable<TryResult> results) =>
            results
                .Where(checkResult => checkResult.IsFaulted)
                .DefaultIfEmpty(TryResult.Success).First();

        /// <summary>
        /// Follows the same rule for typed results, mapping the faulted one to an untyped TryResult
        /// that carries its exception.
        /// </summary>
        public static TryResult GetFirstFailedOrSuccess<TValue>(this IEnumerable<TryResult<TValue>> results) =>
            results
                .Where(checkResult => checkResult.IsFaulted)
                .Select(ChangePayload)
                .DefaultIfEmpty(TryResult.Success).First();
    }
}
