/*
 * Mutable holder for the five UTM campaign fields plus DecodedString; every property is a settable
 * string with no validation.
 */
namespace Library.Analytics.Amplitude.Providers
{
    public class UtmParameters
    {
        public string UtmSource { get; set; }
        public string UtmMedium { get; set; }
        public string UtmCampaign { get; set; }
        public string UtmContent { get; set; }
        public string UtmTerm { get; set; }

        public string DecodedString { get; set; }
    }
}
