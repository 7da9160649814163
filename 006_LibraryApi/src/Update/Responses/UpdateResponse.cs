namespace Library.Api.Update.Responses
{
	/// <summary>
	/// Image and Path are relative to the base address.
	/// </summary>
	public class UpdateResponse
	{
		public string Version { get; set; }
		public string LastCriticalVersion { get; set; }
		public string Description { get; set; }
		public string EnglishDescription { get; set; }
		public string Image { get; set; }
		public string Path { get; set; }
	}
}
