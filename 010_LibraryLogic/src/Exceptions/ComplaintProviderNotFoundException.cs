namespace Library.Logic.Exceptions;

/// <summary>
/// The user has no complaint about the item (HTTP 404).
/// </summary>
public class ComplaintProviderNotFoundException : ComplaintProviderException
{
    public ComplaintProviderNotFoundException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
