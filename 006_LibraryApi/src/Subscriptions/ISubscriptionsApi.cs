/*
 * Reads and changes the user's subscription: renewal on or off, upgrade, a new subscription and
 * discount lookup. Each call requires a token and returns its body in the Response envelope.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Subscriptions.Responses;

namespace Library.Api.Subscriptions;

public interface ISubscriptionsApi
{
	Task<Response<SubscriptionResponse>> GetSubscriptionAsync(string token, CancellationToken cancellationToken = default);
	Task<Response<SubscriptionResponse>> EnableRenewalAsync(string token, CancellationToken cancellationToken = default);
	/// <summary>
	/// removeSavedPayment travels with the request that turns renewal off.
	/// </summary>
	Task<Response<SubscriptionResponse>> DisableRenewalAsync(string token, bool removeSavedPayment, CancellationToken cancellationToken = default);
	Task<Response<UpgradeResponse>> UpgradeAsync(string token, int tariffTermId, CancellationToken cancellationToken = default);
	Task<Response<SubscribeResponse>> SubscribeAsync(string token, int tariffId, int tariffTermId, CancellationToken cancellationToken = default);
	Task<Response<SubscribeDiscountResponse>> GetDiscountAsync(string token, CancellationToken cancellationToken = default);
}
