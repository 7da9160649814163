/*
 * Opens a fresh HardwareParameters for each call and disposes it afterwards, so no WMI state is
 * kept between calls. Failures, including an unknown class name, come back as an empty string or
 * an empty array.
 */
using System.Linq;
using Library.Infrastructure.Extensions;
using System.Collections.Generic;

namespace Library.Infrastructure.Identity
{
    /// <inheritdoc />
    public class HardwareParametersProvider : IHardwareParametersProvider
    {
        /// <inheritdoc />
        public string GetHardwareParameter(string hardwareName, string hardwareParameter) {
            try
            {
                using (var hardwareParameters = new HardwareParameters(hardwareName))
                    return hardwareParameters.GetParameter(hardwareParameter);
            }
            catch {
                return string.Empty;
            }
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetHardwareParameters(string hardwareName, IReadOnlyCollection<string> hardwareParameters) {
            try
            {
                using (var hardware = new HardwareParameters(hardwareName))
                    return hardwareParameters.Select(hardware.GetParameter).ToArray();
            }
            catch
            {
                return new string[0];
            }
        }
    }
}
