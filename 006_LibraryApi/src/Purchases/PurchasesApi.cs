/*
 * Wraps two token-authenticated purchase endpoints over the inherited SendRequestAsync: a GET that
 * lists active purchases and a POST that buys items passed as indexed query parameters.
 */
using Library.Api.Abstract;
using Library.Api.BaseUrl;
using Library.Api.Extensions;
using Library.Api.Purchases.Responses;
using Library.Api.Base;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;
using Library.Infrastructure.Extensions;
using System.Linq;

namespace Library.Api.Purchases;

public class PurchasesApi : ApiBase, IPurchasesApi
{
	public PurchasesApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
		: base(baseUrlProvider, requestErrorHandler) { }

	public Task<Response<IReadOnlyCollection<PurchaseResponse>>> GetActivePurchasesAsync(string token, CancellationToken cancellationToken = default)
	{
		return SendRequestAsync<Response<IReadOnlyCollection<PurchaseResponse>>>("api/v1/purchases", Method.Get,
			token, cancellationToken);
	}

	public Task<Response<BuyResponse>> PurchaseAsync(string token, IEnumerable<string> itemIds, CancellationToken cancellationToken = default)
	{
		// Each id becomes a query parameter keyed by its position, so ["a", "b"] yields
		// itemIds[0]=a and itemIds[1]=b, and itemIds is enumerated only when this callback runs.
		return SendRequestAsync<Response<BuyResponse>>("api/v1/purchases/purchase", Method.Post, token,
			request => itemIds
				.Select((id, i) => ($"{nameof(itemIds)}[{i}]", id))
				.ForEach(pair => request.AddQueryParameterIfNotNull(pair.Item1, pair.Item2)), cancellationToken);
	}
}
