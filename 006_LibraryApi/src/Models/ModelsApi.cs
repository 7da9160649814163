/*
 * Fetches a named JSON manifest via the inherited SendRequestAsync as a tokenless GET.
 */
using Library.Api.Abstract;
using Library.Api.BaseUrl;
using Library.Api.Models.Responses;
using Library.Api.Base;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;

namespace Library.Api.Models;

public class ModelsApi : ApiBase, IModelsApi
{
	public ModelsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
		: base(baseUrlProvider, requestErrorHandler) { }

	public Task<ModelResponse> GetManifestAsync(string name, CancellationToken cancellationToken = default)
	{
		// With name "core" the path is "updates/core.json", and a null name concatenates as empty,
		// giving "updates/.json".
		return SendRequestAsync<ModelResponse>("updates/" + name + ".json",
			Method.Get, null, cancellationToken);
	}
}
