/*
 * Lists user groups for a token-authenticated caller and adds a flag that selects whether every
 * group is requested.
 */
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Extensions;
using Library.Api.UserGroups.Responses;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;

namespace Library.Api.UserGroups;

public class UserGroupsApi : ApiBase, IUserGroupsApi
{
	public UserGroupsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
		: base(baseUrlProvider, requestErrorHandler) { }

	/// <summary>
	/// Here new() equals default, that is CancellationToken.None.
	/// </summary>
	public Task<Response<IReadOnlyCollection<UserGroupResponse>>> GetUserGroupsAsync(string token, bool getAllGroups, CancellationToken cancellationToken = new())
	{
		return SendRequestAsync<Response<IReadOnlyCollection<UserGroupResponse>>>("api/v1/usergroups", Method.Get,
			token,
			request => request
				.AddQueryParameterIfNotNull("GetAllGroups", getAllGroups), cancellationToken
		);
	}
}
