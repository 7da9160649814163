namespace Library.Logic.Comparers.Vendors
{
    /// <summary>
    /// Stored in the registry as its number; Alphabetically (1) is the default.
    /// </summary>
    public enum SortVendorType
    {
        ByPopularity,
        Alphabetically
    }
}
