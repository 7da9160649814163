namespace Library.Logic.ExceptionHandler.Models;

/// <summary>
/// Whether the user is told about a handled exception.
/// </summary>
public enum NotificationMode
{
    /// <summary>
    /// Only logged, the user is not told.
    /// </summary>
    Suppress
}
