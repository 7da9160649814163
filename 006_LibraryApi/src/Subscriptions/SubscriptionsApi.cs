/*
 * Implements ISubscriptionsApi on ApiBase: every method pairs a route under api/v1/subscriptions
 * with an HTTP verb and hands both, with the token and cancellation token, to SendRequestAsync.
 * Calls that need extra values add them as query parameters through a request callback rather than
 * a body. The constructor passes the base URL provider and error handler straight to ApiBase.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Extensions;
using Library.Api.Subscriptions.Responses;
using RestSharp;

namespace Library.Api.Subscriptions;

public class SubscriptionsApi : ApiBase, ISubscriptionsApi
{
	public SubscriptionsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
		: base(baseUrlProvider, requestErrorHandler) { }

	public Task<Response<SubscriptionResponse>> GetSubscriptionAsync(string token, CancellationToken cancellationToken = default)
	{
		// A GET on the bare route reads the current subscription.
		return SendRequestAsync<Response<SubscriptionResponse>>("api/v1/subscriptions", Method.Get, token, cancellationToken);
	}

	public Task<Response<SubscriptionResponse>> EnableRenewalAsync(string token, CancellationToken cancellationToken = default)
	{
		// The renewal route is shared: POST here turns renewal on, while DELETE in
		// DisableRenewalAsync turns it off.
		return SendRequestAsync<Response<SubscriptionResponse>>("api/v1/subscriptions/renewal", Method.Post, token, cancellationToken);
	}

	public Task<Response<SubscriptionResponse>> DisableRenewalAsync(string token, bool removeSavedPayment, CancellationToken cancellationToken = default)
	{
		return SendRequestAsync<Response<SubscriptionResponse>>("api/v1/subscriptions/renewal", Method.Delete, token,
			request => request.AddQueryParameterIfNotNull(nameof(removeSavedPayment), removeSavedPayment), cancellationToken);
	}

	public Task<Response<UpgradeResponse>> UpgradeAsync(string token, int tariffTermId, CancellationToken cancellationToken = default)
	{
		return SendRequestAsync<Response<UpgradeResponse>>("api/v1/subscriptions/upgrade", Method.Post, token,
			request => request.AddQueryParameterIfNotNull(nameof(tariffTermId), tariffTermId), cancellationToken);
	}

	public Task<Response<SubscribeResponse>> SubscribeAsync(string token, int tariffId, int tariffTermId, CancellationToken cancellationToken = default)
	{
		// Both ids go in the query string of the same POST.
		return SendRequestAsync<Response<SubscribeResponse>>("api/v1/subscriptions/subscribe", Method.Post, token,
			request => request
				.AddQueryParameterIfNotNull(nameof(tariffId), tariffId)
				.AddQueryParameterIfNotNull(nameof(tariffTermId), tariffTermId), cancellationToken);
	}

	public Task<Response<SubscribeDiscountResponse>> GetDiscountAsync(string token, CancellationToken cancellationToken = default)
	{
		return SendRequestAsync<Response<SubscribeDiscountResponse>>("api/v1/subscriptions/discount", Method.Get, token, cancellationToken);
	}
}
