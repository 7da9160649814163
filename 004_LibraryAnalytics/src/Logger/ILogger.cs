/*
 * Logging contract: plain async messages, or synchronous exception tracking tagged with an
 * ExceptionType.
 */
using System;
using System.Threading.Tasks;

namespace Library.Analytics.Logger
{
    public interface ILogger
    {
        Task LogAsync(string message);
        void LogWithTrack(Exception exception, ExceptionType exceptionType, bool includeStackTrace = true);
    }
}
