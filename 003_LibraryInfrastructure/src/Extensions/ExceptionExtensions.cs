/*
 * Builds a single text report from an exception chain. It starts with the outer message, then puts
 * each inner message on its own line after " > ". Unless includeStackTrace is false, it then adds
 * each exception's message and stack trace after " # ", outermost first.
 */
namespace Library.Infrastructure.Extensions
{
    using System;
    using System.Linq;
    using System.Text;

    public static class ExceptionExtensions
    {
        public static string ExpandInnerExceptions(this Exception exception, bool includeStackTrace = true)
        {
            var resultBuilder = new StringBuilder();
            resultBuilder.Append(exception.Message);

            const string InnerMarker = " > ";
            // Starting from InnerException keeps the outer message from being listed twice.
            // Flatten stops at the first null, so an exception with no inner adds nothing here.
            var innerExceptions = exception.InnerException.Flatten(e => e.InnerException).Select(e => e.Message);
            foreach (var message in innerExceptions)
            {
                resultBuilder.AppendLine();
                resultBuilder.Append(InnerMarker);
                resultBuilder.Append(message);
            }

            if (!includeStackTrace)
            {
                return resultBuilder.ToString();
            }

            // This walk starts at the exception itself, so the outer stack trace is included too.
            var hiddenStackTraces = exception.Flatten(e => e.InnerException);

            const string StackTraceMarker = " # ";
            foreach (var hiddenException in hiddenStackTraces)
            {
                resultBuilder.AppendLine();
                resultBuilder.Append(StackTraceMarker);
                resultBuilder.AppendLine(hiddenException.Message);
                resultBuilder.Append(hiddenException.StackTrace);
            }

            return resultBuilder.ToString();
        }
    }
}
