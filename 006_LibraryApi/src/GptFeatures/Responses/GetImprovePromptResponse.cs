namespace Library.Api.GptFeatures.Responses
{
    /// <summary>
    /// Text holds the answer; for the analyse calls it is a JSON document.
    /// </summary>
    public class GetImprovePromptResponse
    {
        public string Text { get; set; }
    }
}
