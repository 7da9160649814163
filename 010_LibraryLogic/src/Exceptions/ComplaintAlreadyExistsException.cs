namespace Library.Logic.Exceptions;

/// <summary>
/// The user has already complained about the item (HTTP 409).
/// </summary>
public class ComplaintAlreadyExistsException : ComplaintProviderException
{
    public ComplaintAlreadyExistsException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
