namespace Library.Api.Models.Responses
{
	/// <summary>
	/// A manifest file under updates/: the version it describes and the path of its file.
	/// </summary>
	public class ModelResponse
	{
		public string Version { get; set; }
		public string Path { get; set; }
	}
}
