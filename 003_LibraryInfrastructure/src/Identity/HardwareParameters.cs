/*
 * Holds the WMI instances of one management class, fetched once in the constructor, and reads
 * named properties from them. GetParameter returns the first non-null value found, as a string. It
 * returns an empty string for a blank name, for a property no instance supplies, or for any error
 * while reading. Dispose releases both WMI objects, so each instance belongs in a using block.
 */
using System;
using System.Management;

using Library.Infrastructure.Extensions;

namespace Library.Infrastructure.Identity
{
    /// <summary> Параметры из системы </summary>
    public class HardwareParameters : IDisposable
    {
        private readonly ManagementObjectCollection _instances;

        private ManagementClass _managementProperties;

        public HardwareParameters(string managementSection) {
            _managementProperties = new ManagementClass(managementSection);
            _instances = _managementProperties.GetInstances();
        }

        public void Dispose() {
            _instances.Dispose();
            _managementProperties.Dispose();
            _managementProperties = null;
        }

        /// <summary>
        /// Метод, формирующий значение показателя характеристик устройства
        /// </summary>
        /// <param name="paramName">Параметр характеристик устройства</param>
        public string GetParameter(string paramName) {
            if (paramName.IsNullOrWhiteSpace())
                return string.Empty;

            try
            {
                foreach (var managementObject in _instances)
                {
                    var value = managementObject.GetPropertyValue(paramName);
                    if (value != null)
                        return value.ToString();
                }
            }
            catch
            {
                // ignored
            }

            return string.Empty;
        }
    }
}
