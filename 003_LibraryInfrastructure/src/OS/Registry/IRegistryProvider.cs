using Library.Infrastructure;
using Microsoft.Win32;

namespace Library.OS.Registry
{
    /// <summary>
    /// Registry access by full key path ("HKEY_CURRENT_USER\..."); failures come back as results.
    /// </summary>
    public interface IRegistryProvider
    {
        TryGetResult<object> TryGetValue(string key, string name);
        TryResult<RegistryRecord[]> TryGetValues(string key);
        TryResult TrySetValue(string key, string name, object value, RegistryValueKind valueKind);
        TryResult TryDeleteValueHKCU(string key, string name);
    }
}
