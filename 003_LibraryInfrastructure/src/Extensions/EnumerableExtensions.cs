/*
 * Extension helpers over sequences: iteration for side effects, with or without an index; walking
 * linked or tree-shaped objects into flat sequences; checking whether a sequence holds differing
 * values; and running an async operation over each item with a cap on how many run at once. The
 * Flatten overloads call one another and EmptyIfNull, so a null child list ends a branch instead
 * of throwing. Each WaitAllByPartsAsync call creates one SemaphoreSlim sized by the ThreadLoading
 * value, and every started operation shares it.
 */
namespace Library.Infrastructure.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public static class EnumerableExtensions
    {
        public static void ForEach<TValue>(this IEnumerable<TValue> values, Action<TValue> action)
        {
            foreach (var value in values)
            {
                action(value);
            }
        }

        /// <summary>
        /// The delegate's return value is thrown away, so a value-returning function can be passed
        /// when only its side effect matters.
        /// </summary>
        public static void ForEach<TValue, TResult>(this IEnumerable<TValue> values, Func<TValue, TResult> action)
        {
            foreach (var value in values)
            {
                action(value);
            }
        }

        /// <summary>
        /// The index passed to action starts at 0 and rises by one per item, in enumeration order.
        /// </summary>
        public static void ForEach<TValue>(this IEnumerable<TValue> values, Action<TValue, int> action)
        {
            var count = 0;

            foreach (var value in values)
            {
                action(value, count++);
            }
        }

        public static void ForEach<TValue, TResult>(this IEnumerable<TValue> values, Func<TValue, int, TResult> action)
        {
            var count = 0;

            foreach (var value in values)
            {
                action(value, count++);
            }
        }

        /// <summary>
        /// Follows a chain such as a linked list: yields value, then selector(value), and so on
        /// until selector returns null. A null start yields nothing, and because evaluation is
        /// lazy, selector runs only as items are pulled.
        /// </summary>
        public static IEnumerable<TValue> Flatten<TValue>(this TValue value, Func<TValue, TValue> selector)
        {
            while (value != null)
            {
                yield return value;
                value = selector(value);
            }
        }

        public static IEnumerable<TValue> Flatten<TValue>(
            this TValue value,
            Func<TValue, IEnumerable<TValue>> selector)
        {
            // For a null value this is true and nothing is yielded; a non-null value goes on as
            // long as its Equals(null) returns false.
            var isGenericValue = value?.Equals(null) ?? true;

            if (!isGenericValue)
            {
                yield return value;

                // Walks depth-first with the parent first, handing the children to the sequence
                // overload; a null child list counts as empty.
                var childElements = selector(value).EmptyIfNull();

                foreach (var child in Flatten(childElements, selector))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Yields each item and then all of its descendants before the next item, so roots A (leaf
        /// children B, C) and D come out as A, B, C, D.
        /// </summary>
        public static IEnumerable<TValue> Flatten<TValue>(
            this IEnumerable<TValue> values,
            Func<TValue, IEnumerable<TValue>> selector)
        {
            foreach (var value in values)
            {
                yield return value;

                foreach (var child in Flatten(selector(value).EmptyIfNull(), selector))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Returns true as soon as an item differs from the first one, using the first item's
        /// Equals, or a null test when the first item is null. An empty or single-item sequence
        /// gives false; for 1, 1, 2 it returns true at the third item.
        /// </summary>
        public static bool IsHasDifferentValues<TValue>(this IEnumerable<TValue> values)
        {
            var mainValue = default(TValue);
            var isFirstValue = false;

            foreach (var value in values)
            {
                if (!isFirstValue)
                {
                    mainValue = value;
                    isFirstValue = true;
                    continue;
                }

                var isMatchValues = (mainValue != null)
                    ? mainValue.Equals(value)
                    : value == null;

                if (!isMatchValues)
                {
                    return true;
                }
            }

            return false;
        }

        public static Task WaitAllByPartsAsync<TIn>(
            this IEnumerable<TIn> collection,
            Func<TIn, Task> doAsync,
            ThreadLoading threadLoading,
            CancellationToken token = default)
        {
            // Maps each task to a bool so the typed overload can do the throttling; a failed task
            // fails the whole wait.
            return collection.WaitAllByPartsAsync(async value =>
            {
                await doAsync(value)
                    .ConfigureAwait(false);
                return false;
            }, threadLoading, token);
        }

        /// <summary>
        /// Starts one task per item while it holds a semaphore slot, so at most (int)threadLoading
        /// operations run at once; High, for example, allows 4. Results come back in input order.
        /// </summary>
        public static async Task<TOut[]> WaitAllByPartsAsync<TIn, TOut>(
            this IEnumerable<TIn> collection,
            Func<TIn, Task<TOut>> doAsync,
            ThreadLoading threadLoading,
            CancellationToken token = default)
        {
            // The initial and maximum counts both equal the ThreadLoading number.
            var semaphoreSlim = new SemaphoreSlim((int)threadLoading, (int)threadLoading);

            var results = new List<Task<TOut>>();

            // TakeWhile stops pulling items once cancellation is requested, and the check after
            // the loop then raises OperationCanceledException.
            foreach (var value in collection.TakeWhile(_ => !token.IsCancellationRequested))
            {
                async Task<TOut> PerformAsync()
                {
                    try
                    {
                        return await doAsync(value)
                            .ConfigureAwait(false);
                    }
                    finally
                    {
                        // Releasing in finally frees the slot even when doAsync throws, so later
                        // items are not left waiting forever.
                        semaphoreSlim.Release();
                    }
                }

                // Waiting before Task.Run is what sets the limit: the loop pauses here until a
                // running operation gives back its slot.
                await semaphoreSlim.WaitAsync(token)
                    .ConfigureAwait(false);

                // The token given to Task.Run stops only a task that has not yet started.
                results.Add(Task.Run(PerformAsync, token));
            }

            token.ThrowIfCancellationRequested();

            // Waits for every started task; if any failed, awaiting rethrows the first exception.
            return await Task.WhenAll(results).ConfigureAwait(false);
        }

        /// <summary>
        /// Lets callers enumerate a sequence that may be null, since null becomes an empty
        /// collection.
        /// </summary>
        public static IEnumerable<TValue> EmptyIfNull<TValue>(this IEnumerable<TValue> values) =>
            values ?? [];
    }
}
