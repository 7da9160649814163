namespace Library.Api.Subscriptions.Responses
{
	/// <summary>
	/// The payment page for an upgrade.
	/// </summary>
	public class UpgradeResponse
	{
		public string ReturnUrl { get; set; }
	}
}
