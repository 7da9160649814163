/*
 * Declares a Windows 8-or-10 check whose answer comes in a TryResult.
 */
namespace Library.Logic.Windows8And10Detector
{
    using Library.Infrastructure;

    public interface IWindows8And10Detector
    {
        TryResult<bool> IsWindows8Or10();
    }
}
