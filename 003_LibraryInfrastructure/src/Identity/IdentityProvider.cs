/*
 * Computes a hardware ID once per instance and caches it. WMI values from the BIOS, base board and
 * processor are joined and hashed into a Guid, which is written to the registry as HardwareId, and
 * the Guid's string form is kept. GetHardwareIdAsync guards the first computation with an
 * AsyncLock and a double-checked flag, so concurrent callers share one result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Win32;
using Nito.AsyncEx;
using Library.Common;
using Library.Infrastructure.Extensions;

namespace Library.Infrastructure.Identity {
    /// <summary>
    /// Сервис основанный на работе с характеристикам устройства
    /// Ключи работают только на 32-х битных ОС и 32-х битных приложениях/64-х битных ОС и 64-х битных приложениях
    /// </summary>
    public class IdentityProvider : IIdentityProvider {
        private readonly IHardwareParametersProvider _hardwareParametersProvider;

        private string _hardwareId;
        private bool _isInitialized;

        private readonly AsyncLock _asyncLock = new AsyncLock();

        public IdentityProvider(IHardwareParametersProvider hardwareParametersProvider) {
            _hardwareParametersProvider = hardwareParametersProvider;
        }

        /// <inheritdoc />
        public async Task<string> GetHardwareIdAsync() {
            if (_isInitialized)
                return _hardwareId;

            using (await _asyncLock.LockAsync().ConfigureAwait(false)) {

                // Checked again under the lock, because another caller may have finished the
                // computation while this one waited.
                if (_isInitialized)
                    return _hardwareId;

                // If the hashing or the registry write throws, the exception reaches the caller
                // and the flag stays false, so the next call tries again.
                var guid = await GetGuidAsync().ConfigureAwait(false);
                _hardwareId = guid.ToString();
                _isInitialized = true;
            }

            return _hardwareId;
        }

        /// <summary>
        /// Получить GUID устройства
        /// </summary>
        private Task<Guid> GetGuidAsync() {
            var tcs = new TaskCompletionSource<Guid>();

            // The work runs on the thread pool. Its outcome, value or exception, is passed back
            // through the TaskCompletionSource rather than through the Task.Run task.
            Task.Run(() => {
                try
                {
                    var guid = GetGuidInternal();
                    var trySetResult = TrySetValue(RegistryTokens.RegistrySettingsKey, "HardwareId", guid.ToString(), RegistryValueKind.String);
                    // A failed registry write fails the whole lookup rather than returning an ID
                    // that was not stored.
                    if (trySetResult.IsFaulted)
                        throw trySetResult.Exception;

                    tcs.SetResult(guid);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });

            return tcs.Task;
        }

        private Guid GetGuidInternal()
        {
            var bios = string.Join("", _hardwareParametersProvider.GetHardwareParameters("Win32_BIOS", new[]
            {
                "Manufacturer", "SMBIOSBIOSVersion", "IdentificationCode", "SerialNumber", "ReleaseDate", "Version"
            }));

            var baseBoard = string.Join("", _hardwareParametersProvider.GetHardwareParameters("Win32_BaseBoard", new[]
            {
                "Model", "Manufacturer", "Product", "SerialNumber"
            }));

            var processor = string.Join("", _hardwareParametersProvider.GetHardwareParameters("Win32_Processor", new[]
            {
                "UniqueId", "ProcessorId", "Name", "Manufacturer"
            }));

            var parameters = bios + baseBoard + processor;

            // The same hardware values always hash to the same Guid. Only when all of them come
            // back blank is a random Guid used, and that one changes on every computation.
            return parameters.IsNullOrWhiteSpace() ? Guid.NewGuid() : new Guid(CryptoHelper.GetMD5Hash(parameters));
        }

        private static TryResult TrySetValue(string key, string valueName, object value, RegistryValueKind valueKind = RegistryValueKind.String) {
            try
            {
                Registry.SetValue(key, valueName, value, valueKind);
            }
            catch (Exception ex) {

                return ex.ToFailedTryResult();
            }

            return TryResult.Success;
        }
    }
}
