using System.Threading.Tasks;
using Library.Api.Users.Responses;
using Library.Infrastructure;
using Library.Logic.Users.Models;

namespace Library.Logic.Users
{
    /// <summary>
    /// The signed-in user, read from the server with the stored token.
    /// </summary>
    public interface IUserProvider
    {
        /// <summary>
        /// Without a stored token the user is an unregistered one with no token.
        /// </summary>
        Task<TryResult<UserInfo>> GetUserInfoAsync();

        Task<TryResult<FeatureUsesResponse>> GetFeatureUsesAsync();
    }
}
