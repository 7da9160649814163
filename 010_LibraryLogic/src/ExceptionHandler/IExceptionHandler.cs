using Library.Analytics.Logger;
using Library.Logic.ExceptionHandler.Models;

namespace Library.Logic.ExceptionHandler;

/// <summary>
/// Handles exceptions the code recovers from: logs and tracks them.
/// </summary>
public interface IExceptionHandler
{
    void HandleException(Exception exception, ExceptionType exceptionType, bool includeStackTrace = true, NotificationMode notificationMode = NotificationMode.Suppress);
}
