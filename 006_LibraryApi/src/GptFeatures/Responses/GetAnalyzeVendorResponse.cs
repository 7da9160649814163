/*
 * Inherits Text for the vendor answer and adds no field.
 */
namespace Library.Api.GptFeatures.Responses
{
    public class GetAnalyzeVendorResponse : GetImprovePromptResponse
    {
    }
}
