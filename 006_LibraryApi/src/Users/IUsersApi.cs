/*
 * Declares the user calls. Sign-in yields the token. The other calls take that token to read the
 * current user, read or count feature uses, and read another user's public properties.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Users.Requests;
using Library.Api.Users.Responses;

namespace Library.Api.Users
{
    public interface IUsersApi
    {
        Task<Response<UserResponse>> LoginAsync(LoginRequest loginRequest, CancellationToken cancellationToken = default);
        Task<Response<UserResponse>> GetUserAsync(string token, CancellationToken cancellationToken = default);
        Task<Response<FeatureUsesResponse>> GetFeatureUsesAsync(string token, CancellationToken cancellationToken = default);
        Task<Response<FeatureUsesResponse>> SetFeatureUsesAsync(string token, SetFeatureUsesRequest featureUsesRequest, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the other calls, the token is optional here and defaults to null.
        /// </summary>
        Task<Response<UserPublicPropertiesResponse>> GetPublicPropertiesAsync(string userId, string token = null, CancellationToken cancellationToken = default);
    }
}
