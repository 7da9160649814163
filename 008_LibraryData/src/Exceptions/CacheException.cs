/*
 * Library exception for cache failures, such as an unset cache folder.
 */
using Library.Infrastructure.Exceptions;

namespace Library.Data.Exceptions
{
    public class CacheException : LibraryException
    {
        public CacheException(string message)
            : base(message)
        {
        }
    }
}
