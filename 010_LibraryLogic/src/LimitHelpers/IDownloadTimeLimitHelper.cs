namespace Library.Logic.LimitHelpers
{
    /// <summary>
    /// Downloads allowed within the last minute.
    /// </summary>
    public interface IDownloadTimeLimitHelper : ILimitHelper
    {
    }
}
