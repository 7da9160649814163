/*
 * Lists the user's active purchases and buys several items in one call; both require a token and
 * wrap their body in Response.
 */
using Library.Api.Purchases.Responses;
using Library.Api.Base;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Api.Purchases;

public interface IPurchasesApi
{
	Task<Response<IReadOnlyCollection<PurchaseResponse>>> GetActivePurchasesAsync(string token, CancellationToken cancellationToken = default);
	Task<Response<BuyResponse>> PurchaseAsync(string token, IEnumerable<string> itemIds, CancellationToken cancellationToken = default);
}
