using System;

namespace Library.Services.Exceptions
{
    /// <summary>
    /// A failed call of the items or personal items service.
    /// </summary>
    public class ItemsServiceException : Exception
    {
        public ItemsServiceException(string message) : base(message)
        {
        }

        public ItemsServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
