namespace Library.Api.BaseUrl
{
	/// <summary>
	/// The address list of the news API.
	/// </summary>
	public interface IBaseNewsUrlProvider : IBaseUrlProviderBase
	{
	}
}
