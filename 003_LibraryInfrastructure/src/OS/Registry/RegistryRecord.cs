namespace Library.OS.Registry
{
    /// <summary>
    /// One named value of a registry key.
    /// </summary>
    public record RegistryRecord(string Key, object Value);
}
