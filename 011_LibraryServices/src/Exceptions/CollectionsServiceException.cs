using System;

namespace Library.Services.Exceptions
{
    /// <summary>
    /// A failed call of the collections service.
    /// </summary>
    public class CollectionsServiceException : Exception
    {
        public CollectionsServiceException(string message) : base(message)
        {
        }

        public CollectionsServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
