using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Library.Analytics.Logger;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Nito.AsyncEx;

namespace Library.Data.Providers;

/// <summary>
/// Base of the cached data providers: loading and updates run one at a time under the update
/// lock; reads only wait until the first load has ended, so they may nest.
/// </summary>
public abstract class BaseProvider<TValueDto> : IBaseProvider<TValueDto>
{
    private readonly ILogger _logger;
    private readonly AsyncLock _updateLock = new AsyncLock();
    private readonly AsyncManualResetEvent _ready = new AsyncManualResetEvent();

    protected BaseProvider(ILogger logger)
    {
        _logger = logger;
    }

    public bool IsReady => _ready.IsSet;

    public event EventHandler ReadyChanged;

    public Task WaitReadyAsync() => _ready.WaitAsync();

    /// <summary>
    /// The provider is ready afterwards even when loading failed, so readers and dependent
    /// providers do not wait forever; the cache is then empty.
    /// </summary>
    public async Task<TryResult> InitializeCacheAsync()
    {
        try
        {
            return await ExecuteWithUpdateLockAsync(InitializeCacheInternalAsync).ConfigureAwait(false);
        }
        finally
        {
            if (!_ready.IsSet)
            {
                _ready.Set();
                ReadyChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public Task<TryResult> UpdateCacheAsync(IEnumerable<TValueDto> values) => ExecuteWithUpdateLockAsync(() => UpdateCacheInternalAsync(values));

    protected abstract Task<TryResult> InitializeCacheInternalAsync();

    protected abstract Task UpdateCacheInternalAsync(IEnumerable<TValueDto> values);

    protected async Task<TryResult<TResult>> WaitReadyAndGetValueAsync<TResult>(Func<TResult> getValue)
    {
        await WaitReadyAsync().ConfigureAwait(false);
        return getValue();
    }

    protected async Task<TryResult<TResult>> WaitReadyAndGetValueAsync<TResult>(Func<TryResult<TResult>> getValue)
    {
        await WaitReadyAsync().ConfigureAwait(false);
        return getValue();
    }

    protected async Task<TryResult> WaitReadyAndGetValueAsync(Func<Task<TryResult>> getValue)
    {
        await WaitReadyAsync().ConfigureAwait(false);
        return await getValue().ConfigureAwait(false);
    }

    protected Task<TryResult> ExecuteWithUpdateLockAsync(Func<Task> action)
    {
        return ExecuteWithUpdateLockAsync(async () =>
        {
            await action().ConfigureAwait(false);
            return TryResult.Success;
        });
    }

    /// <summary>
    /// Errors are logged and given back as a failed result.
    /// </summary>
    protected async Task<TryResult> ExecuteWithUpdateLockAsync(Func<Task<TryResult>> action)
    {
        using (await _updateLock.LockAsync().ConfigureAwait(false))
        {
            try
            {
                return await action().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                LogWithTrack(exception);
                return exception.ToFailedTryResult();
            }
        }
    }

    protected async Task<TryResult<TResult>> ExecuteWithUpdateLockAsync<TResult>(Func<Task<TryResult<TResult>>> action)
    {
        using (await _updateLock.LockAsync().ConfigureAwait(false))
        {
            try
            {
                return await action().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                LogWithTrack(exception);
                return exception.ToFailedTryResult<TResult>();
            }
        }
    }

    protected void LogWithTrack(Exception exception)
    {
        _logger.LogWithTrack(exception, ExceptionType.Handled);
    }
}
