using Library.Infrastructure.Exceptions;

namespace Library.Logic.Exceptions;

/// <summary>
/// A complaint could not be sent or read.
/// </summary>
public class ComplaintProviderException : LibraryException
{
    public ComplaintProviderException(string message)
        : base(message)
    {
    }

    public ComplaintProviderException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
