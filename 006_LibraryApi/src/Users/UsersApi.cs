/*
 * Implements the user calls over the shared ApiBase sender. Each method gives a relative path
 * under api/v1/users, an HTTP method and the token. Methods that post also pass a callback that
 * puts the request object into the RestSharp request body. Results come back in the server's
 * Response wrapper with a typed payload.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Users.Requests;
using Library.Api.Users.Responses;
using RestSharp;

namespace Library.Api.Users
{
    public class UsersApi : ApiBase, IUsersApi
    {
        public UsersApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler) : base(baseUrlProvider, requestErrorHandler)
        {
        }

        /// <summary>
        /// Sent without a token; the answer carries the new one.
        /// </summary>
        public Task<Response<UserResponse>> LoginAsync(LoginRequest loginRequest, CancellationToken cancellationToken = default)
        {
            // The token argument is null, and the callback adds the login request as the body.
            return SendRequestAsync<Response<UserResponse>>("api/v1/users/login", Method.Post, null, request => request.AddBody(loginRequest), cancellationToken);
        }

        public Task<Response<UserResponse>> GetUserAsync(string token, CancellationToken cancellationToken = default)
        {
            // Uses the overload without a body callback, since a GET sends nothing but the token.
            return SendRequestAsync<Response<UserResponse>>("api/v1/users/me", Method.Get, token, cancellationToken);
        }

        public Task<Response<FeatureUsesResponse>> GetFeatureUsesAsync(string token, CancellationToken cancellationToken = default)
        {
            // GET and POST share the featureUses path, and the HTTP method alone decides between
            // reading and counting.
            return SendRequestAsync<Response<FeatureUsesResponse>>("api/v1/users/featureUses", Method.Get, token, cancellationToken);
        }

        /// <summary>
        /// Counts one use of the feature and answers with all uses.
        /// </summary>
        public Task<Response<FeatureUsesResponse>> SetFeatureUsesAsync(string token, SetFeatureUsesRequest featureUsesRequest, CancellationToken cancellationToken = default)
        {
            return SendRequestAsync<Response<FeatureUsesResponse>>("api/v1/users/featureUses", Method.Post, token, request => request.AddBody(featureUsesRequest), cancellationToken);
        }

        public Task<Response<UserPublicPropertiesResponse>> GetPublicPropertiesAsync(string userId, string token = null, CancellationToken cancellationToken = default)
        {
            // userId is interpolated into the path; for example, user 42 gives
            // api/v1/users/42/public. A null token is passed on as is.
            return SendRequestAsync<Response<UserPublicPropertiesResponse>>($"api/v1/users/{userId}/public", Method.Get, token, cancellationToken);
        }
    }
}
