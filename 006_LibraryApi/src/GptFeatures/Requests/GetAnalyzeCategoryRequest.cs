/*
 * Sends the same fields as the vendor analysis request and adds nothing.
 */
namespace Library.Api.GptFeatures.Requests
{
    public class GetAnalyzeCategoryRequest : GetAnalyzeVendorRequest
    {
    }
}
