/*
 * Declares two asynchronous calls, named Get and Update, that each return a token's user groups as
 * a read-only collection. Both accept an optional cancellation token that defaults to none.
 */
using Library.Domain.Models;
using Library.Infrastructure;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Data.Providers.UserGroups
{
    public interface IUserGroupsProvider
    {
        Task<TryResult<IReadOnlyCollection<UserGroup>>> GetGroupsAsync(string token, CancellationToken cancellationToken = default);

        Task<TryResult<IReadOnlyCollection<UserGroup>>> UpdateGroupsAsync(string token, CancellationToken cancellationToken = default);
    }
}
