/*
 * Adds no behaviour to BaseUrlProviderBase; it exists as a distinct type behind
 * IBaseNewsUrlProvider.
 */
using Library.Api.Ping;

namespace Library.Api.BaseUrl
{
	public class BaseNewsUrlProvider : BaseUrlProviderBase, IBaseNewsUrlProvider
	{
		public BaseNewsUrlProvider(
			IPingApi pingApi,
			string[] addresses,
			bool getPingResultInOrder = false)
			: base(pingApi, addresses, getPingResultInOrder)
		{
		}
	}
}
