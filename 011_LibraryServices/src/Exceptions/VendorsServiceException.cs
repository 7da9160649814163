using System;

namespace Library.Services.Exceptions
{
    /// <summary>
    /// A failed call of the vendors service.
    /// </summary>
    public class VendorsServiceException : Exception
    {
        public VendorsServiceException(string message) : base(message)
        {
        }

        public VendorsServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
