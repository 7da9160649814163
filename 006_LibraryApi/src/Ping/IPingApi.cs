using System;
using System.Threading;
using System.Threading.Tasks;
using Library.Infrastructure;

namespace Library.Api.Ping
{
	public interface IPingApi
	{
		/// <summary>
		/// Asks the address up to attempts times, each within timeout; the result holds the
		/// address when it answered.
		/// </summary>
		Task<TryResult<string>> PingAsync(string address, TimeSpan timeout, int attempts, CancellationToken cancellationToken);
	}
}
