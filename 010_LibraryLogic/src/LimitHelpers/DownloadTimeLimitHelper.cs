/*
 * Keeps a sliding one-minute window of download times, capped at CountInLimit from configuration.
 * Every public method works under one async lock, so pruning, counting and adding never overlap.
 * WriteOneUseAsync records a download and throws when the window is full, and RestoreOneUseAsync
 * takes one entry back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Library.Common;
using Nito.AsyncEx;

namespace Library.Logic.LimitHelpers
{
    /// <summary>
    /// Хранит временные отметки и считает, сколько скачиваний прошло за последнюю минуту
    /// </summary>
    public class DownloadTimeLimitHelper : IDownloadTimeLimitHelper
    {
        /// <summary>
        /// Ограничиваем по минуте
        /// </summary>
        private readonly TimeSpan _timeInterval;

        private readonly AsyncLock _asyncLock = new AsyncLock();

        /// <summary>
        /// Times are enqueued in call order, so the oldest is at the front and pruning can stop at
        /// the first recent one.
        /// </summary>
        private readonly Queue<DateTime> _getTimes = new Queue<DateTime>();

        /// <inheritdoc cref="ILimitHelper.CountInLimit"/>
        public int CountInLimit { get; }

        public DownloadTimeLimitHelper()
        {
            _timeInterval = TimeSpan.FromMinutes(1);
            CountInLimit = ConfigurationTokens.DownloadingLimitInMinute;
        }

        public async Task<int> GetCurrentCountAsync()
        {
            using (await _asyncLock.LockAsync().ConfigureAwait(false))
            {
                var now = DateTime.Now;
                // Drops entries older than one minute; at 12:00:30, an entry from 11:59:20 goes
                // and one from 11:59:40 stays.
                while (_getTimes.Any() && _getTimes.Peek() < now - _timeInterval)
                {
                    _getTimes.Dequeue();
                }

                return _getTimes.Count;
            }
        }

        public async Task WriteOneUseAsync()
        {
            using (await _asyncLock.LockAsync().ConfigureAwait(false))
            {
                var now = DateTime.Now;
                // Rejects the write while the window is full and its oldest entry is still within
                // the minute.
                if (IsLimitExpiredInternal(now))
                    throw new InvalidOperationException(nameof(DownloadTimeLimitHelper) + " is expired");

                while (_getTimes.Any() && _getTimes.Peek() < now - _timeInterval)
                {
                    _getTimes.Dequeue();
                }

                // Rechecks the cap after pruning, so the queue never grows beyond CountInLimit.
                if (_getTimes.Count >= CountInLimit)
                    throw new InvalidOperationException("Invalid " + nameof(_getTimes) + " queue in " + nameof(DownloadTimeLimitHelper));

                _getTimes.Enqueue(now);
            }
        }

        /// <summary>
        /// Удалить одно значение из истории. Этот метод надо юзать, только если ошибка возникла не на сети
        /// </summary>
        public async Task RestoreOneUseAsync()
        {
            using (await _asyncLock.LockAsync().ConfigureAwait(false))
            {
                // Removes the oldest entry, not the one just written.
                if (_getTimes.Any())
                    _getTimes.Dequeue();
            }
        }

        public async Task<LimitState> IsLimitExpiredAsync()
        {
            using (await _asyncLock.LockAsync().ConfigureAwait(false))
            {
                return IsLimitExpiredInternal(DateTime.Now) ? LimitState.LimitReached : LimitState.Available;
            }
        }

        private bool IsLimitExpiredInternal(DateTime now)
        {
            // The check does not prune. With a limit of 5 and 5 entries whose oldest is 70 seconds
            // old it reports Available, because the next write prunes that entry.
            return _getTimes.Count >= CountInLimit && _getTimes.Any() && _getTimes.Peek() >= now - _timeInterval;
        }
    }
}
