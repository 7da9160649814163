namespace Library.Api.Subscriptions.Responses
{
	/// <summary>
	/// Paid is false when the user still has to pay at ReturnUrl.
	/// </summary>
	public class SubscribeResponse
	{
		public bool Paid { get; set; }
		public bool IsFirst { get; set; }
		public string ReturnUrl { get; set; }
	}
}
