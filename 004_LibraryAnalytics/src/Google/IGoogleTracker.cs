/*
 * Sends Google analytics events either from an enum member or from an explicit category and action
 * string pair.
 */
using Library.Infrastructure;
using System;
using System.Threading.Tasks;

namespace Library.Analytics.Google
{
    public interface IGoogleTracker
    {
        Task<TryResult> SendEventAsync(Enum analyticsType, string label = null, string value = null);
        void SendEvent(Enum analyticsType, string label = null, string value = null);
        Task<TryResult> SendEventAsync(string category, string action, string label = null, string value = null);
    }
}
