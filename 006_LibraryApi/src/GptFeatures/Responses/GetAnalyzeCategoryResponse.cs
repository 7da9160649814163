/*
 * Inherits Text for the category answer and adds no field.
 */
namespace Library.Api.GptFeatures.Responses
{
    public class GetAnalyzeCategoryResponse : GetImprovePromptResponse
    {
    }
}
