/*
 * Parameterless detection whose boolean outcome is wrapped in a TryResult.
 */
using Library.Infrastructure;

namespace Library.Logic.Max2018Detector
{
    public interface IMaxBadVersionDetector
    {
        TryResult<bool> Detect();
    }
}
