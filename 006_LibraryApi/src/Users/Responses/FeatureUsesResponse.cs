/*
 * Wraps a collection of per-feature usage records, one FeatureUsedResponse per feature.
 */
using Library.Api.Abstract;
using System.Collections.Generic;

namespace Library.Api.Users.Responses
{
    public class FeatureUsesResponse
    {
        public ICollection<FeatureUsedResponse> Uses { get; set; }
    }
}
