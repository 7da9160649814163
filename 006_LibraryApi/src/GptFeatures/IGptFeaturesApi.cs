/*
 * The contract for the text-generation features: improving a prompt text, and analysing an item
 * from its name, path, description and image text to get an image, vendor or category answer. Each
 * call needs a token and answers with a text response.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.GptFeatures.Requests;
using Library.Api.GptFeatures.Responses;

namespace Library.Api.GptFeatures
{
    public interface IGptFeaturesApi
    {
        Task<Response<GetImprovePromptResponse>> GetImprovePrompt(string token, string text, CancellationToken cancellationToken = default);
        /// <summary>
        /// mode is the only input this call adds to those of the vendor and category analyses.
        /// </summary>
        Task<Response<GetAnalyzeImageResponse>> GetAnalyzeImage(string token, string name, string path, string description, string image, int mode, CancellationToken cancellationToken = default);
        Task<Response<GetAnalyzeVendorResponse>> GetAnalyzeVendor(string token, string name, string path, string description, string image, CancellationToken cancellationToken = default);
        Task<Response<GetAnalyzeCategoryResponse>> GetAnalyzeCategory(string token, string name, string path, string description, string image, CancellationToken cancellationToken = default);
    }
}
