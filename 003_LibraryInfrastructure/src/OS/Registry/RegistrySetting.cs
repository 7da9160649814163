using System;
using System.Globalization;
using Library.Common;
using Library.Infrastructure;
using Microsoft.Win32;

namespace Library.OS.Registry
{
    /// <summary>
    /// One typed value under the settings key. The last value read or written is kept in Value;
    /// a volatile setting (changed by other processes) is read from the registry on every get.
    /// int and bool are stored as DWORD, everything else as invariant text; null removes the value.
    /// </summary>
    public class RegistrySetting<T>
    {
        private static readonly Type ValueType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);

        private readonly bool _isVolatile;

        public RegistrySetting(string registryKey, T defaultValue = default, bool isVolatile = false)
        {
            RegistryKey = registryKey;
            DefaultValue = defaultValue;
            _isVolatile = isVolatile;
        }

        public string RegistryKey { get; }

        public T DefaultValue { get; }

        public bool IsInitialized { get; private set; }

        public T Value { get; private set; }

        public T GetValue(IRegistryProvider registryProvider)
        {
            if (!IsInitialized || _isVolatile)
            {
                var tryRead = TryRead(registryProvider);
                SetCached(tryRead.IsFound ? tryRead.Value : DefaultValue);
            }

            return Value;
        }

        /// <summary>
        /// Returns the stored value, or the default when nothing is stored, in which case
        /// valueToWrite is written.
        /// </summary>
        public T GetValueAndWriteIfMissing(IRegistryProvider registryProvider, T valueToWrite = default)
        {
            if (IsInitialized && !_isVolatile)
            {
                return Value;
            }

            var tryRead = TryRead(registryProvider);
            if (tryRead.IsFound)
            {
                SetCached(tryRead.Value);
                return tryRead.Value;
            }

            SetValue(registryProvider, valueToWrite);
            return DefaultValue;
        }

        public void SetValue(IRegistryProvider registryProvider, T value)
        {
            SetValueOrRemove(registryProvider, value, value == null);
        }

        public void SetValueOrRemove(IRegistryProvider registryProvider, T value, bool isRemove)
        {
            if (isRemove)
            {
                if (!registryProvider.TryDeleteValueHKCU(RegistryTokens.RegistrySettingsKey, RegistryKey).IsFaulted)
                {
                    SetCached(DefaultValue);
                }

                return;
            }

            var isDWord = ValueType == typeof(int) || ValueType == typeof(bool);
            var result = registryProvider.TrySetValue(RegistryTokens.RegistrySettingsKey, RegistryKey,
                isDWord ? Convert.ToInt32(value) : Convert.ToString(value, CultureInfo.InvariantCulture),
                isDWord ? RegistryValueKind.DWord : RegistryValueKind.String);
            if (!result.IsFaulted)
            {
                SetCached(value);
            }
        }

        private TryGetResult<T> TryRead(IRegistryProvider registryProvider)
        {
            var tryGetValue = registryProvider.TryGetValue(RegistryTokens.RegistrySettingsKey, RegistryKey);
            try
            {
                return tryGetValue.IsFound
                    ? TryGetResult.Found((T)Convert.ChangeType(tryGetValue.Value, ValueType, CultureInfo.InvariantCulture))
                    : TryGetResult.NotFound<T>();
            }
            catch (Exception)
            {
                // A value of another type (or unparsable text) counts as missing.
                return TryGetResult.NotFound<T>();
            }
        }

        private void SetCached(T value)
        {
            Value = value;
            IsInitialized = true;
        }
    }
}
