/*
 * Fetches update info for an email; UpdateResponse comes back bare, without the Response envelope.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Update.Responses;

namespace Library.Api.Update;

public interface IUpdateApi
{
	Task<UpdateResponse> GetUpdateInfoAsync(string email, CancellationToken cancellationToken = default);
}
