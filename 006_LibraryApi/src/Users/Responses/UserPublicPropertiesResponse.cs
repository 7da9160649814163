/*
 * The publicly visible profile of a user as the public-properties call returns it: names, status,
 * address, avatar and cover image URLs, and creation time.
 */
using System;

namespace Library.Api.Users.Responses
{
    public class UserPublicPropertiesResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string PublicName { get; set; }
        public string PublicAddress { get; set; }
        public string PublicStatus { get; set; }
        public string IconAvatarUrl { get; set; }
        public string SmallAvatarUrl { get; set; }
        public string LargeAvatarUrl { get; set; }
        public string CoverUrl { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
