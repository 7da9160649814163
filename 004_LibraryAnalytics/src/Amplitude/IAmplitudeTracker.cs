/*
 * Declares Amplitude event tracking in synchronous and Task-returning forms, plus Task-returning
 * updates of user-level data: account id, UTM parameters, arbitrary keyed fields and language.
 */
using Library.Analytics.Amplitude.Providers;
using System.Threading.Tasks;

namespace Library.Analytics.Amplitude
{
    public interface IAmplitudeTracker
    {
        Task UpdateAccountIdAsync(string accountId);
        Task UpdateUtmAsync(UtmParameters utmParameters);
        Task AddOrUpdateUserFieldAsync(string key, object property);
        void TrackEvent(AmplitudeConstants eventName);
        void TrackEvent(AmplitudeConstants eventName, object properties);
        Task TrackEventAsync(AmplitudeConstants eventName, object properties = null);
        void SaveEvents();
        Task UpdateLanguageAsync();
    }
}
