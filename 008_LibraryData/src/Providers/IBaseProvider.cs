/*
 * Declares a provider backed by a cache that is initialized, refreshed from DTO values, and
 * reports readiness through a flag, an event and an awaitable wait.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Infrastructure;

namespace Library.Data.Providers;

public interface IBaseProvider<in TValueDto>
{
    bool IsReady { get; }

    event EventHandler ReadyChanged;

    Task WaitReadyAsync();
    Task<TryResult> InitializeCacheAsync();
    Task<TryResult> UpdateCacheAsync(IEnumerable<TValueDto> values);
}
