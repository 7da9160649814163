/*
 * Adds no behaviour to BaseUrlProviderBase; it exists as a distinct type behind IBaseUrlProvider.
 */
using Library.Api.Ping;

namespace Library.Api.BaseUrl
{
	public class BaseUrlProvider : BaseUrlProviderBase, IBaseUrlProvider
	{
		public BaseUrlProvider(
			IPingApi pingApi,
			string[] addresses,
			bool getPingResultInOrder = false)
			: base(pingApi, addresses, getPingResultInOrder)
		{
		}
	}
}
