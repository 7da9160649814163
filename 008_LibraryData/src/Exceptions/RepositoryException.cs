/*
 * Library exception type for repository failures, carrying only a message.
 */
using Library.Infrastructure.Exceptions;

namespace Library.Data.Exceptions
{
    public class RepositoryException : LibraryException
    {
        public RepositoryException(string message)
            : base(message)
        {
        }
    }
}
