using System;
using System.Linq;
using Library.Common;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Microsoft.Win32;

namespace Library.OS.Registry
{
    /// <summary>
    /// Calls are serialised: Mono's registry fails when two threads open and close one key at once.
    /// </summary>
    public class RegistryProvider : IRegistryProvider, IRegistryAppSettingsProvider
    {
        private static readonly string CurrentUserPrefix = $"{RegistryRootTokens.HKEY_CURRENT_USER}\\";
        private static readonly object RegistryLock = new object();

        public TryGetResult<object> TryGetValue(string key, string name)
        {
            try
            {
                // Registry.GetValue gives the default (null) when the key or the value is missing.
                object value;
                lock (RegistryLock)
                {
                    value = Microsoft.Win32.Registry.GetValue(key, name, null);
                }

                return value == null ? TryGetResult.NotFound<object>() : TryGetResult.Found(value);
            }
            catch
            {
                return TryGetResult.NotFound<object>();
            }
        }

        /// <summary>
        /// Reads under the settings key of the application.
        /// </summary>
        public TryGetResult<string> TryGetValue(string name)
        {
            var result = TryGetValue(RegistryTokens.RegistrySettingsKey, name);
            return result.IsFound ? TryGetResult.Found(Convert.ToString(result.Value)) : TryGetResult.NotFound<string>();
        }

        /// <summary>
        /// A missing key gives an empty list.
        /// </summary>
        public TryResult<RegistryRecord[]> TryGetValues(string key)
        {
            try
            {
                lock (RegistryLock)
                using (var registryKey = OpenCurrentUserSubKey(key, false))
                {
                    return (registryKey?.GetValueNames()
                            .Select(name => new RegistryRecord(name, registryKey.GetValue(name)))
                            .ToArray() ?? Array.Empty<RegistryRecord>())
                        .ToTryResult();
                }
            }
            catch (Exception ex)
            {
                return ex.ToFailedTryResult<RegistryRecord[]>();
            }
        }

        public TryResult TrySetValue(string key, string name, object value, RegistryValueKind valueKind)
        {
            try
            {
                // Registry.SetValue creates the key if it is missing.
                lock (RegistryLock)
                {
                    Microsoft.Win32.Registry.SetValue(key, name, value, valueKind);
                }

                return TryResult.Success;
            }
            catch (Exception ex)
            {
                return ex.ToFailedTryResult();
            }
        }

        public TryResult TryDeleteValueHKCU(string key, string name)
        {
            try
            {
                lock (RegistryLock)
                using (var registryKey = OpenCurrentUserSubKey(key, true))
                {
                    registryKey?.DeleteValue(name, false);
                }

                return TryResult.Success;
            }
            catch (Exception ex)
            {
                return ex.ToFailedTryResult();
            }
        }

        private static RegistryKey OpenCurrentUserSubKey(string key, bool writable)
        {
            if (!key.StartsWith(CurrentUserPrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"Not a {RegistryRootTokens.HKEY_CURRENT_USER} key: {key}", nameof(key));
            }

            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key.Substring(CurrentUserPrefix.Length), writable);
        }
    }
}
