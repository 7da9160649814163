/*
 * Declares the one call that fetches user groups for a token, passing a getAllGroups flag, wrapped
 * in a Response.
 */
using Library.Api.Base;
using Library.Api.UserGroups.Responses;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Api.UserGroups;

public interface IUserGroupsApi
{
	Task<Response<IReadOnlyCollection<UserGroupResponse>>> GetUserGroupsAsync(string token, bool getAllGroups, CancellationToken cancellationToken = new());
}
