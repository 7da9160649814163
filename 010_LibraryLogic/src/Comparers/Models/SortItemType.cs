namespace Library.Logic.Comparers.Models
{
    /// <summary>
    /// Stored in the registry as its number; OldFirst (1) is the default.
    /// </summary>
    public enum SortItemType
    {
        NewFirst,
        OldFirst,
        PopularFirst
    }
}
