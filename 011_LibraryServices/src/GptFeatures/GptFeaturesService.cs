/*
 * Wraps the GPT features API so that callers receive a TryResult instead of exceptions. One call
 * improves a prompt text; three others send a name, path, description and image for analysis and
 * return tags, a vendor id or a category id. Every method follows the same path: check network
 * connectivity, call the API, and treat an Error status or any non-empty error text as failure. On
 * success the result text is returned as is or deserialized from JSON into a model. Failures at
 * each stage become a CategoriesServiceException wrapped in a failed result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.GptFeatures;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Services.Exceptions;
using Library.Services.GptFeatures.Models;
using Library.Services.Network;
using Newtonsoft.Json;

namespace Library.Services.GptFeatures
{
    public class GptFeaturesService : IGptFeaturesService
    {
        private readonly IGptFeaturesApi _gptFeaturesApi;
        private readonly INetworkCheckService _networkCheckService;

        public GptFeaturesService(
            IGptFeaturesApi gptFeaturesApi,
            INetworkCheckService networkCheckService)
        {
            _gptFeaturesApi = gptFeaturesApi;
            _networkCheckService = networkCheckService;
        }

        /// <summary>
        /// Returns the API's result text without parsing it. If Result were null, reading Text
        /// would throw inside the try block and come back as a failed result carrying that
        /// exception.
        /// </summary>
        public async Task<TryResult<string>> GetImprovePrompt(
            string token,
            string text,
            CancellationToken cancellationToken = default)
        {
            // When the device reports no connection, no request is sent. The check sits before the
            // try block, so an exception thrown by the check itself is not converted here.
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new CategoriesServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response =
                    await _gptFeaturesApi.GetImprovePrompt(token,
                        text,
                        cancellationToken).ConfigureAwait(false);

                // Either signal alone marks a failure, so a non-Error status that still carries
                // error text is rejected too. The message embeds both the status and the error
                // text.
                if (response.Status == Api.Base.ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new CategoriesServiceException(
                        $"Retrieve get improve prompt error: [{response.Status}] {response.Error}")
                        .ToFailedTryResult();
                }

                // The string converts implicitly to a successful TryResult.
                return response.Result.Text;
            }
            catch (Exception exception)
            {
                // Every exception from the call is caught here, including an
                // OperationCanceledException if the token cancels it. Cancellation therefore also
                // reaches the caller as a failed result rather than as a thrown exception.
                return new CategoriesServiceException("Can't retrieve get improve prompt from server", exception)
                    .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Sends the image with its name, path and description plus the mode number, then parses
        /// the reply text as JSON into tag, form and material fields.
        /// </summary>
        public async Task<TryResult<N8NAnalyzeImageModel>> GetAnalyzeImage(string token,
            string name,
            string path,
            string description,
            string image,
            int mode,
            CancellationToken cancellationToken = default)
        {
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new CategoriesServiceException("Network connection error.")
                    .ToFailedTryResult();
            }

            try
            {
                var response =
                    await _gptFeaturesApi.GetAnalyzeImage(token, name, path, description, image, mode,
                        cancellationToken).ConfigureAwait(false);

                if (response.Status == Api.Base.ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new CategoriesServiceException(
                            $"Retrieve get analyze image error: [{response.Status}] {response.Error}")
                        .ToFailedTryResult();
                }

                // Malformed JSON makes Newtonsoft throw, which the catch below turns into a failed
                // result. JSON properties missing from the text leave the matching nullable fields
                // null.
                return JsonConvert.DeserializeObject<N8NAnalyzeImageModel>(response.Result.Text);
            }
            catch (Exception exception)
            {
                return new CategoriesServiceException("Can't retrieve get analyze image from server", exception)
                    .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Same flow as GetAnalyzeImage but without the mode argument; the reply text is parsed
        /// into a model holding a vendor id.
        /// </summary>
        public async Task<TryResult<N8NAnalyzeVendorModel>> GetAnalyzeVendor(string token,
            string name,
            string path,
            string description,
            string image,
            CancellationToken cancellationToken = default)
        {
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new CategoriesServiceException("Network connection error.")
                    .ToFailedTryResult();
            }

            try
            {
                var response =
                    await _gptFeaturesApi.GetAnalyzeVendor(token, name, path, description, image, cancellationToken)
                        .ConfigureAwait(false);

                if (response.Status == Api.Base.ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new CategoriesServiceException(
                            $"Retrieve get analyze vendor error: [{response.Status}] {response.Error}")
                        .ToFailedTryResult();
                }

                // VendorId stays null when the reply JSON has no such property, and the result
                // still counts as success.
                return JsonConvert.DeserializeObject<N8NAnalyzeVendorModel>(response.Result.Text);
            }
            catch (Exception exception)
            {
                return new CategoriesServiceException("Can't retrieve get analyze vendor from server", exception)
                    .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Same flow once more, parsing the reply text into a model holding a category id.
        /// </summary>
        public async Task<TryResult<N8NAnalyzeCategoryModel>> GetAnalyzeCategory(string token,
            string name,
            string path,
            string description,
            string image,
            CancellationToken cancellationToken = default)
        {
            if (!await _networkCheckService.GetIsConnectedAsync().ConfigureAwait(false))
            {
                return new CategoriesServiceException("Network connection error.")
                    .ToFailedTryResult();
            }

            try
            {
                var response =
                    await _gptFeaturesApi.GetAnalyzeCategory(token, name, path, description, image, cancellationToken)
                        .ConfigureAwait(false);

                if (response.Status == Api.Base.ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new CategoriesServiceException(
                            $"Retrieve get analyze category error: [{response.Status}] {response.Error}")
                        .ToFailedTryResult();
                }

                // As with the vendor call, an absent CategoryId yields a successful result whose
                // id is null.
                return JsonConvert.DeserializeObject<N8NAnalyzeCategoryModel>(response.Result.Text);
            }
            catch (Exception exception)
            {
                return new CategoriesServiceException("Can't retrieve get analyze category from server", exception)
                    .ToFailedTryResult();
            }
        }
    }
}
