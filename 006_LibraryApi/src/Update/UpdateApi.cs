/*
 * Queries update information for an email as a tokenless GET, with the email sent as a query
 * parameter.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.BaseUrl;
using Library.Api.Extensions;
using Library.Api.Update.Responses;
using RestSharp;

namespace Library.Api.Update;

public class UpdateApi : ApiBase, IUpdateApi
{
	public UpdateApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
		: base(baseUrlProvider, requestErrorHandler) { }

	public Task<UpdateResponse> GetUpdateInfoAsync(string email, CancellationToken cancellationToken = default)
	{
		// Null goes in the token position, and the email is attached by AddQueryParameterIfNotNull
		// under the key "email".
		return SendRequestAsync<UpdateResponse>("api/v1/update", Method.Get, null,
			request => request
				.AddQueryParameterIfNotNull(nameof(email), email), cancellationToken);
	}
}
