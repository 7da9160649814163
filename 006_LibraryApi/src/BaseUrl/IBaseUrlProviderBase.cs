/*
 * Contract that ApiBase uses to get, check and reset its base address.
 */
using System.Threading.Tasks;

namespace Library.Api.BaseUrl
{
	public interface IBaseUrlProviderBase
	{
		Task<bool> IsBaseUrlExistedAsync();
		Task<string> GetBaseUrlAsync();
		void RefreshBaseUrl();
	}
}
