/*
 * Inherits Text for the image answer and adds no field.
 */
namespace Library.Api.GptFeatures.Responses
{
    public class GetAnalyzeImageResponse : GetImprovePromptResponse
    {
    }
}
