using System;

namespace Library.Services.Exceptions
{
    /// <summary>
    /// A failed call of the news service.
    /// </summary>
    public class NewsServiceException : Exception
    {
        public NewsServiceException(string message) : base(message)
        {
        }

        public NewsServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
