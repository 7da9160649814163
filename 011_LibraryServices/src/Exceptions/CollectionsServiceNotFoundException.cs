using System;

namespace Library.Services.Exceptions
{
    /// <summary>
    /// A failed call of the collections service when the server answers 404.
    /// </summary>
    public class CollectionsServiceNotFoundException : CollectionsServiceException
    {
        public CollectionsServiceNotFoundException(string message) : base(message)
        {
        }

        public CollectionsServiceNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
