using System;

namespace Library.Services.Exceptions
{
    /// <summary>
    /// A failed call of the categories service.
    /// </summary>
    public class CategoriesServiceException : Exception
    {
        public CategoriesServiceException(string message) : base(message)
        {
        }

        public CategoriesServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
