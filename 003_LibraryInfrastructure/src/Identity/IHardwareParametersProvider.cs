/*
 * Contract for reading named parameters of a named hardware item, either one at a time or several
 * in a single call.
 */
namespace Library.Infrastructure.Identity
{
    using System.Collections.Generic;

    public interface IHardwareParametersProvider
    {
        string GetHardwareParameter(string hardwareName, string hardwareParameter);

        IReadOnlyCollection<string> GetHardwareParameters(string hardwareName, IReadOnlyCollection<string> hardwareParameters);
    }
}
