/*
 * Writes log lines to a file per day under the local AppData folder and, for tracked exceptions,
 * also sends an analytics event. LogAsync serialises writers with an async lock, and LogWithTrack
 * starts both the write and the event without awaiting them.
 */
using Library.Analytics.Google;
using Library.Analytics.Logger;
using Library.Common;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Nito.AsyncEx;

namespace Library.Logic.Logger;

/// <summary>
/// Appends timed lines to a log file per day in the application's AppData folder; tracked
/// exceptions are also sent to web analytics.
/// </summary>
public class Logger : ILogger
{
    private readonly IFileProvider _fileProvider;
    private readonly IPathProvider _pathProvider;
    private readonly IGoogleTracker _googleTracker;
    private readonly IDirectoryProvider _directoryProvider;
    /// <summary>
    /// Serialises appends so concurrent LogAsync calls do not open the same file at once.
    /// </summary>
    private readonly AsyncLock _asyncLock = new AsyncLock();

    public Logger(IFileProvider fileProvider, IPathProvider pathProvider, IGoogleTracker googleTracker, IDirectoryProvider directoryProvider)
    {
        _fileProvider = fileProvider;
        _pathProvider = pathProvider;
        _googleTracker = googleTracker;
        _directoryProvider = directoryProvider;
    }

    public async Task LogAsync(string message)
    {
        using (await _asyncLock.LockAsync().ConfigureAwait(false))
        {
            var folder = _pathProvider.GetLocalAppDataWithFolderPath();
            // Checked on every write, so a folder removed while the program runs is created again
            // before the append.
            _directoryProvider.CreateDirectoryIfMissing(folder);
            // The date comes from local time at the moment of writing, so a line at 23:59 and one
            // at 00:01 land in different files.
            var file = _pathProvider.Combine(folder, string.Format(ConfigurationTokens.LogFileName, DateTime.Now.ToString("yyyy-MM-dd")));
            using var writer = _fileProvider.AppendText(file);
            await writer.WriteLineAsync($"{DateTime.Now:HH:mm:ss.fff} {message}").ConfigureAwait(false);
        }
    }

    public void LogWithTrack(Exception exception, ExceptionType exceptionType, bool includeStackTrace = true)
    {
        var description = exceptionType.GetCachedDescription();
        // The file line can carry the full stack trace, while the analytics event below sends only
        // the message.
        LogAsync($"[{description}] {(includeStackTrace ? exception.ToString() : exception.Message)}").FireAndForgetSafeAsync();
        _googleTracker.SendEventAsync("exception", description, exception.Message).FireAndForgetSafeAsync();
    }
}
