/*
 * Request body that names a feature as a string, unlike the UserFeature enum in
 * FeatureUsedResponse.
 */
using Library.Api.Abstract;

namespace Library.Api.Users.Responses
{
    public class SetFeatureUsesRequest
    {
        public string Feature { get; set; }
    }
}
