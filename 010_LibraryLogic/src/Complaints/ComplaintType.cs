namespace Library.Logic.Complaints
{
    /// <summary>
    /// Kind of a complaint about an item, sent to the server as its number. These files name no
    /// kinds, so none are listed: callers pass the number the server knows.
    /// </summary>
    public enum ComplaintType
    {
    }
}
