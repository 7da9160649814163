using System;
using System.IO;
using System.Linq;
using System.Threading;
using Library.Common;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Microsoft.Win32;

namespace Library.OS.Registry
{
    /// <summary>
    /// Calls are serialised: Mono's registry fails when two threads open and close one key at once.
    /// Each call opens and closes its key: Mono keeps the values of a key left open in memory, and
    /// would not see what other processes write (download states). Under Mono the processes also take
    /// turns through a lock on a file: a key's values are one file that each write reads and rewrites
    /// whole, so two processes writing at once (several download links answered together) lose values.
    /// </summary>
    public class RegistryProvider : IRegistryProvider, IRegistryAppSettingsProvider
    {
        private static readonly string CurrentUserPrefix = $"{RegistryRootTokens.HKEY_CURRENT_USER}\\";
        private static readonly object RegistryLock = new object();
        private static readonly string LockFilePath = Type.GetType("Mono.Runtime") == null
            ? null
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mono", "registry.lock");

        public TryGetResult<object> TryGetValue(string key, string name)
        {
            try
            {
                // A missing key or value gives null.
                object value;
                lock (RegistryLock)
                using (LockAcrossProcesses())
                using (var registryKey = OpenCurrentUserSubKey(key, false))
                {
                    value = registryKey?.GetValue(name);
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
                using (LockAcrossProcesses())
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
                // The key is created if it is missing.
                lock (RegistryLock)
                using (LockAcrossProcesses())
                using (var registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ToCurrentUserSubKey(key)))
                {
                    registryKey.SetValue(name, value, valueKind);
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
                using (LockAcrossProcesses())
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

        /// <returns>The locked file, unlocked when disposed; null outside Mono.</returns>
        private static FileStream LockAcrossProcesses()
        {
            return LockFilePath == null ? null : LockFile(LockFilePath);
        }

        /// <summary>
        /// Waits while another process holds the lock on the file, created with its folder when missing.
        /// </summary>
        /// <returns>The locked file, unlocked when disposed.</returns>
        public static FileStream LockFile(string lockFilePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(lockFilePath));
            var file = new FileStream(lockFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            while (true)
            {
                try
                {
                    file.Lock(0, 1);
                    return file;
                }
                catch (IOException)
                {
                    Thread.Sleep(10);
                }
            }
        }

        private static RegistryKey OpenCurrentUserSubKey(string key, bool writable)
        {
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ToCurrentUserSubKey(key), writable);
        }

        private static string ToCurrentUserSubKey(string key)
        {
            if (!key.StartsWith(CurrentUserPrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"Not a {RegistryRootTokens.HKEY_CURRENT_USER} key: {key}", nameof(key));
            }

            return key.Substring(CurrentUserPrefix.Length);
        }
    }
}
