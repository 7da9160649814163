/*
 * Exception type for library errors, built from a message and optionally an inner exception kept
 * as its cause.
 */
namespace Library.Infrastructure.Exceptions
{
    using System;

    public class LibraryException : Exception
    {
        public LibraryException(string message)
            : base(message)
        {
        }

        public LibraryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
