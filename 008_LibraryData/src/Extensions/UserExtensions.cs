/*
 * Copies a user's public profile response into a UserModel: ids, names, public address and status,
 * avatar URLs in three sizes, cover URL and creation time.
 */
using Library.Api.Users.Responses;
using Library.Domain.Models;

// ReSharper disable once CheckNamespace
namespace Library.Data.Extensions
{
    public static class UserExtensions
    {
        public static UserModel ToModel(this UserPublicPropertiesResponse response)
        {
            return new UserModel
            {
                Id = response.Id,
                Name = response.Name,
                PublicName = response.PublicName,
                PublicAddress = response.PublicAddress,
                PublicStatus = response.PublicStatus,
                IconAvatarUrl = response.IconAvatarUrl,
                SmallAvatarUrl = response.SmallAvatarUrl,
                LargeAvatarUrl = response.LargeAvatarUrl,
                CoverUrl = response.CoverUrl,
                CreatedAt = response.CreatedAt,
            };
        }
    }
}
