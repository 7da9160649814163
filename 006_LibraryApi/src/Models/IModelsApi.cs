/*
 * Fetches a named manifest without a token; ModelResponse comes back bare, not in the Response
 * envelope.
 */
using Library.Api.Models.Responses;
using Library.Api.Base;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Api.Models;

public interface IModelsApi
{
	Task<ModelResponse> GetManifestAsync(string name, CancellationToken cancellationToken = default);
}
