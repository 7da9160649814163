/*
 * Body for prompt improvement, carrying only the text to improve.
 */
namespace Library.Api.GptFeatures.Requests
{
    public class GetImprovePromptRequest
    {
        public string Text { get; set; }
    }
}
