using Library.Analytics.Logger;
using Library.Logic.ExceptionHandler.Models;

namespace Library.Logic.ExceptionHandler;

/// <summary>
/// Logs and tracks handled exceptions through the logger. There is no window here to notify the
/// user in, so every notification mode only logs.
/// </summary>
public class ExceptionHandler : IExceptionHandler
{
    private readonly ILogger _logger;

    public ExceptionHandler(ILogger logger)
    {
        _logger = logger;
    }

    public void HandleException(Exception exception, ExceptionType exceptionType, bool includeStackTrace = true, NotificationMode notificationMode = NotificationMode.Suppress)
    {
        _logger.LogWithTrack(exception, exceptionType, includeStackTrace);
    }
}
