using Library.Infrastructure;

namespace Library.OS.Registry
{
    /// <summary>
    /// Reads one value of the application's settings key by name.
    /// </summary>
    public interface IRegistryAppSettingsProvider
    {
        TryGetResult<string> TryGetValue(string name);
    }
}
