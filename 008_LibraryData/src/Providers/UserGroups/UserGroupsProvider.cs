/*
 * Fetches the user's groups from the groups API and remembers the last answer together with the
 * token it was fetched for. GetGroupsAsync answers from memory when the token matches and fetches
 * otherwise. UpdateGroupsAsync always fetches and replaces the remembered pair. Server errors and
 * exceptions come back as failed results.
 */
using Library.Api.Base;
using Library.Api.UserGroups;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Data.Providers.UserGroups
{
    /// <summary>
    /// Keeps in memory the groups of the user the token belongs to.
    /// </summary>
    public class UserGroupsProvider : IUserGroupsProvider
    {
        private readonly IUserGroupsApi _userGroupsApi;

        /// <summary>
        /// Token and groups sit in one tuple that is replaced whole, so a reader never sees one
        /// token's groups paired with another token.
        /// </summary>
        private Tuple<string, IReadOnlyCollection<UserGroup>> _groups;

        public UserGroupsProvider(IUserGroupsApi userGroupsApi)
        {
            _userGroupsApi = userGroupsApi;
        }

        public Task<TryResult<IReadOnlyCollection<UserGroup>>> GetGroupsAsync(string token, CancellationToken cancellationToken = default)
        {
            // Read once into a local so the check and the returned groups come from the same pair.
            var groups = _groups;
            // Tokens are compared as ordinal strings, so any other token, for example one from a
            // new sign-in, forces a fetch.
            return groups != null && groups.Item1 == token
                ? Task.FromResult(groups.Item2.ToTryResult())
                : UpdateGroupsAsync(token, cancellationToken);
        }

        public async Task<TryResult<IReadOnlyCollection<UserGroup>>> UpdateGroupsAsync(string token, CancellationToken cancellationToken = default)
        {
            try
            {
                // getAllGroups is always false from this provider.
                var response = await _userGroupsApi.GetUserGroupsAsync(token, false, cancellationToken).ConfigureAwait(false);
                // An error text that IsSignificant accepts fails the call even when the status is
                // not Error.
                if (response.Status == ResponseStatus.Error || response.Error.IsSignificant())
                    return new InvalidOperationException($"Retrieve user groups error: [{response.Status}] {response.Error}").ToFailedTryResult<IReadOnlyCollection<UserGroup>>();

                // A null result becomes an empty collection, which is cached like any other
                // answer.
                IReadOnlyCollection<UserGroup> groups = response.Result.EmptyIfNull()
                    .Select(group => new UserGroup { Id = group.Id, Name = group.Name, IsActive = group.IsActive })
                    .ToArray();
                _groups = Tuple.Create(token, groups);
                return groups.ToTryResult();
            }
            catch (Exception exception)
            {
                // A failure leaves the previously cached pair in place.
                return exception.ToFailedTryResult<IReadOnlyCollection<UserGroup>>();
            }
        }
    }
}
