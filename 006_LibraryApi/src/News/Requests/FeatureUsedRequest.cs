/*
 * Carries one feature's usage record: which feature, when it was first and last used, and a count.
 */
using Library.Domain.Enums;
using System;

namespace Library.Api.News.Requests
{
    public class FeatureUsedRequest
    {
        public UserFeature Feature { get; set; }

        public DateTime FirstAt { get; set; }

        public DateTime LastAt { get; set; }

        public int Count { get; set; }
    }
}
