/*
 * Wraps four POST calls to the GPT features routes. Each call fills a request object with the
 * caller's arguments and passes it as the body through ApiBase's SendRequestAsync. Every method
 * takes the token first and forwards the cancellation token last. Image, vendor and category
 * analysis share the same name, path, description and image fields, and only image analysis also
 * sends a mode.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.GptFeatures.Requests;
using Library.Api.GptFeatures.Responses;
using RestSharp;

namespace Library.Api.GptFeatures
{
    //Хранит в себе список методов для работы с Апи, Тут находится конкретный инстанс сервиса по работе с Апи
    public class GptFeaturesApi : ApiBase, IGptFeaturesApi
    {
        /// <summary>
        /// Holds no state of its own; the base-URL provider and error handler are handed to ApiBase
        /// unchanged.
        /// </summary>
        public GptFeaturesApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler) : base(baseUrlProvider, requestErrorHandler)
        {
        }

        public Task<Response<GetImprovePromptResponse>> GetImprovePrompt(string token, string text, CancellationToken cancellationToken = default)
        {
            // Only the text goes into the body; the token is passed to SendRequestAsync
            // separately.
            return SendRequestAsync<Response<GetImprovePromptResponse>>($"api/v1/GptFeatures/ImprovePrompt", Method.Post, token, request =>
            {
                request.AddBody(new GetImprovePromptRequest
                {
                    Text = text,
                });
            }, cancellationToken);
        }

        public Task<Response<GetAnalyzeImageResponse>> GetAnalyzeImage(string token, string name, string path, string description, string image, int mode, CancellationToken cancellationToken = default)
        {
            return SendRequestAsync<Response<GetAnalyzeImageResponse>>($"api/v1/GptFeatures/AnalyzeImage", Method.Post, token, request =>
            {
                // Mode is copied into the body unchanged with no range check here, so any int the
                // caller passes reaches the server.
                request.AddBody(new GetAnalyzeImageRequest
                {
                    Name = name,
                    Path = path,
                    Description = description,
                    Image = image,
                    Mode = mode,
                });
            }, cancellationToken);
        }

        public Task<Response<GetAnalyzeVendorResponse>> GetAnalyzeVendor(string token, string name, string path, string description, string image, CancellationToken cancellationToken = default)
        {
            return SendRequestAsync<Response<GetAnalyzeVendorResponse>>($"api/v1/GptFeatures/AnalyzeVendor", Method.Post, token, request =>
            {
                // Vendor and category requests carry the same fields and differ only in request
                // type, route and response type, so a field added to one is not picked up by the
                // other.
                request.AddBody(new GetAnalyzeVendorRequest
                {
                    Name = name,
                    Path = path,
                    Description = description,
                    Image = image,
                });
            }, cancellationToken);
        }

        public Task<Response<GetAnalyzeCategoryResponse>> GetAnalyzeCategory(string token, string name, string path, string description, string image, CancellationToken cancellationToken = default)
        {
            return SendRequestAsync<Response<GetAnalyzeCategoryResponse>>($"api/v1/GptFeatures/AnalyzeCategory", Method.Post, token, request =>
            {
                request.AddBody(new GetAnalyzeCategoryRequest
                {
                    Name = name,
                    Path = path,
                    Description = description,
                    Image = image,
                });
            }, cancellationToken);
        }
    }
}
