namespace Library.Api.BaseUrl
{
	/// <summary>
	/// The address list of the catalogue API.
	/// </summary>
	public interface IBaseUrlProvider : IBaseUrlProviderBase
	{
	}
}
