/*
 * Requests calculated tariffs as a token-authenticated GET through the inherited SendRequestAsync,
 * yielding the result wrapped in Response.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.BaseUrl;
using Library.Api.Tariffs.Responses;
using RestSharp;
using Library.Api.Base;

namespace Library.Api.Tariffs;

public class TariffsApi : ApiBase, ITariffsApi
{
	public TariffsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
		: base(baseUrlProvider, requestErrorHandler) { }

	public Task<Response<CalculatedTariffsResponse>> GetTariffsAsync(string token, CancellationToken cancellationToken = default)
	{
		// This overload takes no request callback, so nothing beyond the path, method and token is
		// added.
		return SendRequestAsync<Response<CalculatedTariffsResponse>>("api/v1/tariffs", Method.Get, token, cancellationToken);
	}
}
