namespace Library.Logic.LimitHelpers
{
    /// <summary>
    /// Downloads allowed per day on a subscription with a free tariff term.
    /// </summary>
    public interface IDownloadTotalLimitHelper : ILimitHelper
    {
    }
}
