/*
 * Holds one usage record for a UserFeature: the first and last use times and how many times it was
 * used.
 */
using Library.Api.Abstract;
using Library.Domain.Enums;
using System;

namespace Library.Api.Users.Responses
{
    public class FeatureUsedResponse
    {
        public UserFeature Feature { get; set; }

        public DateTime FirstAt { get; set; }

        public DateTime LastAt { get; set; }

        public int Count { get; set; }
    }
}
