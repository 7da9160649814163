using Library.Infrastructure.Extensions;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Infrastructure
{
    /// <summary>
    /// The parts execute helper.
    /// </summary>
    public static class PartsExecuteHelper
    {
        /// <summary>
        /// The lock caches.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> LockOnKeys =
            new ConcurrentDictionary<string, SemaphoreSlim>();

        /// <summary>
        /// The execute parts async.
        /// </summary>
        /// <param name="keyForLock">
        /// The key for lock.
        /// </param>
        /// <param name="doAsync">
        /// The do async.
        /// </param>
        /// <param name="threadLoading">
        /// The thread loading.
        /// </param>
        public static async Task ExecuteByPartsAsync(string keyForLock, Func<Task> doAsync,
            ThreadLoading threadLoading)
        {
            // One semaphore per key caps how many calls for that key run at once. The first
            // caller's threadLoading fixes the cap, and later values for the same key are ignored.
            // SemaphoreSlim rejects a maximum below one.
            var semaphoreSlim = LockOnKeys.GetOrAdd(keyForLock, x => new SemaphoreSlim((int)threadLoading, (int)threadLoading));
            await semaphoreSlim.WaitAsync().ConfigureAwait(false);

            try
            {
                await doAsync().ConfigureAwait(false);
            }
            finally
            {
                // Released in finally, so a failing doAsync still frees its slot.
                semaphoreSlim.Release();
            }
        }
    }
}
