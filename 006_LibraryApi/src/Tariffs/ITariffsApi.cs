/*
 * Fetches the calculated tariffs for the user behind the token.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Tariffs.Responses;
using Library.Api.Base;

namespace Library.Api.Tariffs;

public interface ITariffsApi
{
	Task<Response<CalculatedTariffsResponse>> GetTariffsAsync(string token, CancellationToken cancellationToken = default);
}
