/*
 * Wraps the item endpoints under api/v1/items as async methods that build RestSharp requests and
 * pass them to the inherited SendRequestAsync, together with the caller's token and cancellation
 * token. Most methods return the service's Response envelope as it arrives, so callers check its
 * status themselves. The four upload and update methods instead read an ItemUploadResponse, return
 * its Result when the status is ok and throw otherwise. Simple lookups and actions send their
 * arguments in the query string, while search and the uploads send form fields and files. The
 * class declares no fields, so any shared state lives in ApiBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.BaseUrl;
using Library.Api.Items.Requests;
using Library.Api.Items.Responses;
using Library.Api.Extensions;
using Library.Api.Subscriptions.Responses;
using Library.Infrastructure.Extensions;
using Library.Api.Base;
using Pri.LongPath;
using RestSharp;

namespace Library.Api.Items
{
    /// <summary>
    /// FileInfo in this class resolves to Pri.LongPath.FileInfo, because System.IO is not imported;
    /// adding that using would make the name ambiguous.
    /// </summary>
    public class ItemsApi : ApiBase, IItemsApi
    {
        /// <summary>
        /// Only forwards the base URL provider and the error handler to ApiBase, which builds and
        /// sends every request made here.
        /// </summary>
        public ItemsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
            : base(baseUrlProvider, requestErrorHandler)
        {

        }

        /// <summary>
        /// WithArchived is hard-coded to true, so the info summary covers archived items.
        /// CategoryId is passed even when null and left to the IfNotNull helper.
        /// </summary>
        public Task<Response<InfoResponse>> GetInfoAsync(string? token = null, int? categoryId = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<InfoResponse>>("api/v1/items/info", Method.Get, token,
                request => request.AddQueryParameterIfNotNull("CategoryId", categoryId)
                    .AddQueryParameterIfNotNull("WithArchived", true),
                cancellationToken);

        /// <summary>
        /// page is a non-nullable int, so it is passed on every call; only CategoryId is optional.
        /// WithArchived is fixed to true here as it is in GetInfoAsync, so the pages match that
        /// summary.
        /// </summary>
        public Task<Response<IReadOnlyCollection<ItemResponse>>> GetPartAsync(int page, string? token = null, int? categoryId = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<IReadOnlyCollection<ItemResponse>>>("api/v1/items/part", Method.Get, token,
                request => request.AddQueryParameterIfNotNull("page", page)
                    .AddQueryParameterIfNotNull("CategoryId", categoryId)
                    .AddQueryParameterIfNotNull("WithArchived", true),
                cancellationToken);

        /// <summary>
        /// Unlike GetInfoAsync and GetPartAsync, this call adds no WithArchived parameter, so the
        /// owned list uses whatever default the service applies.
        /// </summary>
        public Task<Response<IReadOnlyCollection<ItemResponse>>> GetOwnedAsync(string? token = null, int? categoryId = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<IReadOnlyCollection<ItemResponse>>>("api/v1/items/owned", Method.Get, token,
                request => request.AddQueryParameterIfNotNull("CategoryId", categoryId),
                cancellationToken);

        /// <summary>
        /// Search is a POST with form parameters rather than query parameters, because it can carry
        /// an image file next to the text and color filters.
        /// </summary>
        public Task<Response<IReadOnlyCollection<ItemSearchResponse>>> SearchAsync(string? token = null, int? categoryId = null, string? searchQuery = null, int[]? colorIndexes = null, FileInfo? imageFile = null, CancellationToken cancellationToken = default)
        {
            // A blank or whitespace-only query is turned into null before the request is built.
            // For example, "   " becomes null, so the search is filtered only by category, colors
            // or image.
            if (searchQuery.IsNullOrWhiteSpace())
                searchQuery = null;

            // ColorIndexes uses the plural helper, which takes the whole int array. The other
            // fields are single values.
            return SendRequestAsync<Response<IReadOnlyCollection<ItemSearchResponse>>>("api/v1/items/search", Method.Post, token,
                request => request.AddFileIfNotNull("ImageFile", imageFile)
                    .AddParametersIfNotNull("ColorIndexes", colorIndexes)
                    .AddParameterIfNotNull("CategoryId", categoryId)
                    .AddParameterIfNotNull("SearchQuery", searchQuery)
                    .AddParameterIfNotNull("UnusedValue", 1),
                cancellationToken);

        }
        /// <summary>
        /// The id is inserted straight into the path. An id such as "abc" gives api/v1/items/abc.
        /// </summary>
        public Task<Response<ItemResponse>> GetItemAsync(string id, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemResponse>>($"api/v1/items/{id}", Method.Get, token, cancellationToken);


        /// <summary>
        /// Same path pattern as GetItemAsync with an /article suffix. This overload takes no
        /// request-building lambda, so nothing is added beyond the token.
        /// </summary>
        public Task<Response<ItemArticleResponse>> GetItemArticleAsync(string id, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemArticleResponse>>($"api/v1/items/{id}/article", Method.Get, token,
                cancellationToken);


        /// <summary>
        /// Reads only the tag data for the item at api/v1/items/{id}/tags and returns the envelope
        /// unchanged.
        /// </summary>
        public Task<Response<ItemTagsResponse>> GetItemTagsAsync(string id, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemTagsResponse>>($"api/v1/items/{id}/tags", Method.Get, token, cancellationToken);

        /// <summary>
        /// fillHash is always sent as true, so callers cannot ask for the link without it.
        /// </summary>
        public Task<Response<ItemModelResponse>> GetItemLinkAsync(string id, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemModelResponse>>($"api/v1/items/{id}/link", Method.Get, token, request => request.AddQueryParameterIfNotNull("fillHash", true), cancellationToken);

        /// <summary>
        /// Creates a temporary link with a body-less POST. The string in the Response envelope is
        /// what DeleteItemLinkAsync takes back as its key.
        /// </summary>
        public Task<Response<string>> CreateItemLinkAsync(string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<string>>($"api/v1/items/TempLink", Method.Post, token, cancellationToken);

        /// <summary>
        /// Uses the same TempLink path as CreateItemLinkAsync with the DELETE verb. The link is
        /// chosen by the key query parameter, not by a path segment.
        /// </summary>
        public Task<Response<string>> DeleteItemLinkAsync(string key, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<string>>($"api/v1/items/TempLink", Method.Delete, token, request => request.AddQueryParameterIfNotNull("key", key), cancellationToken);

        /// <summary>
        /// The drop methods share one shape: the item id goes in the query string rather than the
        /// path, and the reply is a SubscriptionResponse rather than an item.
        /// </summary>
        public Task<Response<SubscriptionResponse>> PostDropItemAsync(string id, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<SubscriptionResponse>>("api/v1/items/drop", Method.Post, token, request => request.AddQueryParameterIfNotNull("id", id), cancellationToken);

        /// <summary>
        /// Same request as PostDropItemAsync aimed at the dropFree action.
        /// </summary>
        public Task<Response<SubscriptionResponse>> PostDropFreeItemAsync(string id, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<SubscriptionResponse>>("api/v1/items/dropFree", Method.Post, token, request => request.AddQueryParameterIfNotNull("id", id), cancellationToken);

        /// <summary>
        /// Same request as PostDropItemAsync aimed at the dropPaid action.
        /// </summary>
        public Task<Response<SubscriptionResponse>> PostDropPaidItemAsync(string id, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<SubscriptionResponse>>("api/v1/items/dropPaid", Method.Post, token, request => request.AddQueryParameterIfNotNull("id", id), cancellationToken);

        /// <summary>
        /// Same request as PostDropItemAsync aimed at the dropPersonal action.
        /// </summary>
        public Task<Response<SubscriptionResponse>> PostDropPersonalItemAsync(string id, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<SubscriptionResponse>>("api/v1/items/dropPersonal", Method.Post, token, request => request.AddQueryParameterIfNotNull("id", id), cancellationToken);

        /// <summary>
        /// Takes no item id, only the token, and returns a SubscriptionResponse like the drop
        /// actions.
        /// </summary>
        public Task<Response<SubscriptionResponse>> PostGenAsync(string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<SubscriptionResponse>>("api/v1/items/gen", Method.Post, token, cancellationToken);

        /// <summary>
        /// Passes null as the token, so this request goes out without the caller's credentials
        /// whatever the caller holds.
        /// </summary>
        public Task<Response<ItemsPropertiesResponse>> GetItemsPropertiesAsync(CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemsPropertiesResponse>>("api/v1/items/properties", Method.Get, null, cancellationToken);

        /// <summary>
        /// All three values go in the query string of a POST. categoryId may be null and is handed
        /// to the IfNotNull helper, while the link and author are non-nullable strings.
        /// </summary>
        public Task<Response<ItemResponse>> ParseDraftAsync(string externalItemLink, string author, int? categoryId, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemResponse>>("api/v1/items/parseDraft", Method.Post, token, request => request
                .AddQueryParameterIfNotNull("externalItemLink", externalItemLink)
                .AddQueryParameterIfNotNull("author", author)
                .AddQueryParameterIfNotNull("categoryId", categoryId), cancellationToken);

        /// <summary>
        /// Unlike the envelope-returning methods, this one returns the created item directly and
        /// reports any failure as an Exception, so callers need a try block rather than a status
        /// check.
        /// </summary>
        public async Task<ItemResponse> UploadItemAsync(ItemUploadRequest item, FileInfo imageFile, IEnumerable<FileInfo>? additionalImageFiles = null, string? token = null, CancellationToken cancellationToken = default)
        {
            // The response type is nullable because SendRequestAsync can yield no body, and that
            // case is checked right after the await.
            var response = await SendRequestAsync<ItemUploadResponse?>("api/v1/items", Method.Post, token, request =>
            {
                // For each text field, an IsEmpty flag is true only when the value is exactly
                // string.Empty. Url = "" sends Url and IsEmptyUrl = true, Url = null sends
                // IsEmptyUrl = false, and Url = "x" sends IsEmptyUrl = false. For each list, the
                // flag is null when the list is null, true when it is empty and false otherwise.
                // So Tags = [] sends IsEmptyTags = true, while a null Tags sends no list value and
                // a null flag. This lets the request tell a cleared value apart from one that was
                // not set. Keep each field paired with its flag when adding new ones.
                request
                    .AddFileIfNotNull("imageFile", imageFile)
                    .AddFilesIfNotNull("additionalImageFiles", additionalImageFiles)
                    .AddParameterIfNotNull("Name", item.Name)
                    .AddParameterIfNotNull("EnglishName", item.EnglishName)
                    .AddParameterIfNotNull("Url", item.Url)
                    .AddParameterIfNotNull("IsEmptyUrl", item.Url == string.Empty)
                    .AddParameterIfNotNull("Price", item.Price)
                    .AddParameterIfNotNull("VendorId", item.VendorId)
                    .AddParameterIfNotNull("ItemType", item.ItemType)
                    .AddParameterIfNotNull("ItemForm", item.ItemForm)
                    .AddParameterIfNotNull("ItemRender", item.ItemRender)
                    .AddParameterIfNotNull("ItemMapping", item.ItemMapping)
                    .AddParameterIfNotNull("CategoryId", item.CategoryId)
                    .AddParameterIfNotNull("Description", item.Description)
                    .AddParameterIfNotNull("ActiveStatus", item.ActiveStatus)
                    .AddParameterIfNotNull("AccessStatus", item.AccessStatus)
                    .AddParameterIfNotNull("Author", item.Author)
                    .AddParameterIfNotNull("IsEmptyAuthor", item.IsEmptyAuthor)
                    .AddParameterIfNotNull("IsAutoGenerateTags", item.IsAutoGenerateTags)
                    .AddParameterIfNotNull("FileLink", item.FileLink)
                    .AddParameterIfNotNull("FileSize", item.FileSize)
                    .AddParameterIfNotNull("FileHash", item.FileHash)
                    .AddParameterIfNotNull("UserGroupId", item.UserGroupId)
                    .AddParameterIfNotNull("Grade", item.Grade)
                    .AddParameterIfNotNull("TrianglesNumber", item.TrianglesNumber)
                    .AddParameterIfNotNull("RetailArticle", item.RetailArticle)
                    .AddParameterIfNotNull("RemoveFromGroups", item.RemoveFromGroups)
                    .AddParametersIfNotNull("ItemMaterials", item.ItemMaterials)
                    .AddParameterIfNotNull("IsEmptyItemMaterials", item.ItemMaterials is null ? default(bool?) : !item.ItemMaterials.Any())
                    .AddParametersIfNotNull("Dimensions", item.Dimensions)
                    .AddParameterIfNotNull("IsEmptyDimensions", item.Dimensions is null ? default(bool?) : !item.Dimensions.Any())
                    .AddParametersIfNotNull("Tags", item.Tags)
                    .AddParameterIfNotNull("IsEmptyTags", item.Tags is null ? default(bool?) : !item.Tags.Any())
                    .AddParameterIfNotNull("IsImagesInProcessing", item.IsImagesInProcessing)
                    .AddParameterIfNotNull("DraftCreatedByUserId", item.DraftCreatedByUserId)
                    .AddParameterIfNotNull("IsEmptyDraftCreatedByUserId", item.DraftCreatedByUserId == string.Empty)
                    .AddParameterIfNotNull("SuggestedVendorName", item.SuggestedVendorName)
                    .AddParameterIfNotNull("IsEmptySuggestedVendorName", item.SuggestedVendorName == string.Empty)
                    .AddParameterIfNotNull("SuggestedVendorUrl", item.SuggestedVendorUrl)
                    .AddParameterIfNotNull("IsEmptySuggestedVendorUrl", item.SuggestedVendorUrl == string.Empty)
                    .AddParameterIfNotNull("SuggestedCategoryName", item.SuggestedCategoryName)
                    .AddParameterIfNotNull("IsEmptySuggestedCategoryName", item.SuggestedCategoryName == string.Empty)
                    .AddParameterIfNotNull("RejectedDescription", item.RejectedDescription)
                    .AddParameterIfNotNull("IsEmptyRejectedDescription", item.RejectedDescription == string.Empty)
                    .AddParameterIfNotNull("MaxVersion", item.MaxVersion)
                    .AddParameterIfNotNull("TextureImageDepth", item.TextureImageDepth)
                    .AddParameterIfNotNull("TextureImageWidth", item.TextureImageWidth)
                    .AddParameterIfNotNull("TextureImageHeight", item.TextureImageHeight)
                    .AddParameterIfNotNull("TextureType", item.TextureType)
                    .AddParametersIfNotNull("TextureFileSorts", item.TextureFileSorts)
                    .AddParameterIfNotNull("IsEmptyTextureFileSorts", item.TextureFileSorts is null ? default(bool?) : !item.TextureFileSorts.Any())
                    .AddParametersIfNotNull("TextureFileNames", item.TextureFileNames)
                    .AddParameterIfNotNull("IsEmptyTextureFileNames", item.TextureFileNames is null ? default(bool?) : !item.TextureFileNames.Any())
                    .AddParametersIfNotNull("TextureFileImageDepths", item.TextureFileImageDepths)
                    .AddParameterIfNotNull("IsEmptyTextureFileImageDepths", item.TextureFileImageDepths is null ? default(bool?) : !item.TextureFileImageDepths.Any())
                    .AddParametersIfNotNull("TextureFileTypes", item.TextureFileTypes)
                    .AddParameterIfNotNull("IsEmptyTextureFileTypes", item.TextureFileTypes is null ? default(bool?) : !item.TextureFileTypes.Any())
                    .AddParameterIfNotNull("IsMultiUpload", item.IsMultiUpload)
                    .AddParameterIfNotNull("ClientVersion", item.ClientVersion)
                    .AddParameterIfNotNull("UnusedValue", 1)
                    ;

                // Set after the parameters are added. In RestSharp this forces a
                // multipart/form-data body even when no files end up attached, so the form fields
                // and files travel in one encoding.
                request.AlwaysMultipartFormData = true;
            }, cancellationToken).ConfigureAwait(false);

            // A null response becomes the generic upload failure, since there is no status or
            // error text to report.
            if (response is null)
                throw new Exception("File upload failed");

            // Status is compared without regard to case, so "OK" and "ok" both return the item.
            if (response.Status.IsEqualsIgnoreCase("ok"))
                return response.Result;
            // Checked only after ok fails. The service's Error text is added to the message, so
            // "bad file" gives "File upload failed: bad file".
            if (response.Status.IsMatchingIgnoreCase("error"))
                throw new Exception("File upload failed: " + response.Error);

            // Reached for any status that is neither ok nor matched by error, and throws without
            // details.
            throw new Exception("File upload failed");
        }

        /// <summary>
        /// Sends the same field set and IsEmpty flags as UploadItemAsync, but as a PUT to the
        /// item's updateModel path with one optional image and no additional images. A change to
        /// one field list usually needs the same change in the other.
        /// </summary>
        public async Task<ItemResponse> UpdateItemModelAsync(string itemId, ItemUploadRequest item, FileInfo? imageFile, string? token = null, CancellationToken cancellationToken = default)
        {
            // itemId picks the item in the path. The form fields carry the new values, and the
            // empty-value flags signal which ones to clear.
            var response = await SendRequestAsync<ItemUploadResponse?>($"api/v1/items/{itemId}/updateModel", Method.Put, token, request =>
            {
                    // imageFile is nullable here, unlike in UploadItemAsync, so a model update can
                    // keep the current image by passing null.
                    request.AddFileIfNotNull("imageFile", imageFile)
                    .AddParameterIfNotNull("Name", item.Name)
                    .AddParameterIfNotNull("EnglishName", item.EnglishName)
                    .AddParameterIfNotNull("Url", item.Url)
                    .AddParameterIfNotNull("IsEmptyUrl", item.Url == string.Empty)
                    .AddParameterIfNotNull("Price", item.Price)
                    .AddParameterIfNotNull("VendorId", item.VendorId)
                    .AddParameterIfNotNull("ItemType", item.ItemType)
                    .AddParameterIfNotNull("ItemForm", item.ItemForm)
                    .AddParameterIfNotNull("ItemRender", item.ItemRender)
                    .AddParameterIfNotNull("ItemMapping", item.ItemMapping)
                    .AddParameterIfNotNull("CategoryId", item.CategoryId)
                    .AddParameterIfNotNull("Description", item.Description)
                    .AddParameterIfNotNull("ActiveStatus", item.ActiveStatus)
                    .AddParameterIfNotNull("AccessStatus", item.AccessStatus)
                    .AddParameterIfNotNull("Author", item.Author)
                    .AddParameterIfNotNull("IsEmptyAuthor", item.IsEmptyAuthor)
                    .AddParameterIfNotNull("IsAutoGenerateTags", item.IsAutoGenerateTags)
                    .AddParameterIfNotNull("FileLink", item.FileLink)
                    .AddParameterIfNotNull("FileSize", item.FileSize)
                    .AddParameterIfNotNull("FileHash", item.FileHash)
                    .AddParameterIfNotNull("UserGroupId", item.UserGroupId)
                    .AddParameterIfNotNull("Grade", item.Grade)
                    .AddParameterIfNotNull("TrianglesNumber", item.TrianglesNumber)
                    .AddParameterIfNotNull("RetailArticle", item.RetailArticle)
                    .AddParameterIfNotNull("RemoveFromGroups", item.RemoveFromGroups)
                    .AddParametersIfNotNull("ItemMaterials", item.ItemMaterials)
                    .AddParameterIfNotNull("IsEmptyItemMaterials", item.ItemMaterials is null ? default(bool?) : !item.ItemMaterials.Any())
                    .AddParametersIfNotNull("Dimensions", item.Dimensions)
                    .AddParameterIfNotNull("IsEmptyDimensions", item.Dimensions is null ? default(bool?) : !item.Dimensions.Any())
                    .AddParametersIfNotNull("Tags", item.Tags)
                    .AddParameterIfNotNull("IsEmptyTags", item.Tags is null ? default(bool?) : !item.Tags.Any())
                    .AddParameterIfNotNull("IsImagesInProcessing", item.IsImagesInProcessing)
                    .AddParameterIfNotNull("DraftCreatedByUserId", item.DraftCreatedByUserId)
                    .AddParameterIfNotNull("IsEmptyDraftCreatedByUserId", item.DraftCreatedByUserId == string.Empty)
                    .AddParameterIfNotNull("SuggestedVendorName", item.SuggestedVendorName)
                    .AddParameterIfNotNull("IsEmptySuggestedVendorName", item.SuggestedVendorName == string.Empty)
                    .AddParameterIfNotNull("SuggestedVendorUrl", item.SuggestedVendorUrl)
                    .AddParameterIfNotNull("IsEmptySuggestedVendorUrl", item.SuggestedVendorUrl == string.Empty)
                    .AddParameterIfNotNull("SuggestedCategoryName", item.SuggestedCategoryName)
                    .AddParameterIfNotNull("IsEmptySuggestedCategoryName", item.SuggestedCategoryName == string.Empty)
                    .AddParameterIfNotNull("RejectedDescription", item.RejectedDescription)
                    .AddParameterIfNotNull("IsEmptyRejectedDescription", item.RejectedDescription == string.Empty)
                    .AddParameterIfNotNull("MaxVersion", item.MaxVersion)
                    .AddParameterIfNotNull("TextureImageDepth", item.TextureImageDepth)
                    .AddParameterIfNotNull("TextureImageWidth", item.TextureImageWidth)
                    .AddParameterIfNotNull("TextureImageHeight", item.TextureImageHeight)
                    .AddParameterIfNotNull("TextureType", item.TextureType)
                    .AddParametersIfNotNull("TextureFileSorts", item.TextureFileSorts)
                    .AddParameterIfNotNull("IsEmptyTextureFileSorts", item.TextureFileSorts is null ? default(bool?) : !item.TextureFileSorts.Any())
                    .AddParametersIfNotNull("TextureFileNames", item.TextureFileNames)
                    .AddParameterIfNotNull("IsEmptyTextureFileNames", item.TextureFileNames is null ? default(bool?) : !item.TextureFileNames.Any())
                    .AddParametersIfNotNull("TextureFileImageDepths", item.TextureFileImageDepths)
                    .AddParameterIfNotNull("IsEmptyTextureFileImageDepths", item.TextureFileImageDepths is null ? default(bool?) : !item.TextureFileImageDepths.Any())
                    .AddParametersIfNotNull("TextureFileTypes", item.TextureFileTypes)
                    .AddParameterIfNotNull("IsEmptyTextureFileTypes", item.TextureFileTypes is null ? default(bool?) : !item.TextureFileTypes.Any())
                    .AddParameterIfNotNull("IsMultiUpload", item.IsMultiUpload)
                    .AddParameterIfNotNull("ClientVersion", item.ClientVersion)
                    .AddParameterIfNotNull("UnusedValue", 1)
                    ;

                // This matters more here than in UploadItemAsync: with imageFile null, no file may
                // be attached, and the flag still keeps the body as multipart form data.
                request.AlwaysMultipartFormData = true;
            }, cancellationToken).ConfigureAwait(false);

            // Same handling as in UploadItemAsync: no response body gives the generic failure
            // message.
            if (response is null)
                throw new Exception("File upload failed");

            // Success returns the updated item taken from the upload response's Result.
            if (response.Status.IsEqualsIgnoreCase("ok"))
                return response.Result;
            // The service's error text is passed on in the exception message.
            if (response.Status.IsMatchingIgnoreCase("error"))
                throw new Exception("File upload failed: " + response.Error);

            // Any other status falls through to the generic failure.
            throw new Exception("File upload failed");
        }

        /// <summary>
        /// Sends only the files. This method does not set AlwaysMultipartFormData, so the body
        /// encoding is left to RestSharp and the files attached.
        /// </summary>
        public async Task<ItemResponse> UploadItemDataAsync(string itemId, IEnumerable<FileInfo> itemDataFiles, string? token = null, CancellationToken cancellationToken = default)
        {
            // Uses PUT on the item's uploadItemData path, so itemId must name an item that already
            // exists, for example one returned by UploadItemAsync.
            var response = await SendRequestAsync<ItemUploadResponse?>($"api/v1/items/{itemId}/uploadItemData", Method.Put, token, request =>
            {
                // The file sequence is handed to the plural file helper as is.
                request.AddFilesIfNotNull("itemDataFiles", itemDataFiles);
            }, cancellationToken).ConfigureAwait(false);

            // The messages in this method say item data rather than file upload, so callers can
            // tell which step failed.
            if (response is null)
                throw new Exception("Item data upload failed");

            // As in the other upload methods, a case-insensitive ok returns the item from Result.
            if (response.Status.IsEqualsIgnoreCase("ok"))
                return response.Result;
            // Only checked after ok fails, and adds the service's error text to the message.
            if (response.Status.IsMatchingIgnoreCase("error"))
                throw new Exception("Item data upload failed: " + response.Error);

            // Any other status throws the generic item data message.
            throw new Exception("Item data upload failed");
        }

        /// <summary>
        /// The two bool switches are query parameters, while the images travel as files in the
        /// body. Both switches are non-nullable, so they are sent on every call.
        /// </summary>
        public async Task<ItemResponse> UpdateAdditionalImagesAsync(string itemId, bool isNotRemoveOld, bool isMultiUpload, IEnumerable<FileInfo>? additionalImages, string? token = null, CancellationToken cancellationToken = default)
        {
            // PUT to the item's updateAdditionalImages path, with the same status handling as the
            // other uploads but its own message text.
            var response = await SendRequestAsync<ItemUploadResponse?>($"api/v1/items/{itemId}/updateAdditionalImages", Method.Put, token, request =>
            {
                // additionalImages may be null, and it is passed to the IfNotNull file helper as
                // is.
                request.AddFilesIfNotNull("additionalImageFiles", additionalImages)
                    .AddQueryParameterIfNotNull("isNotRemoveOld", isNotRemoveOld)
                    .AddQueryParameterIfNotNull("isMultiUpload", isMultiUpload);
            }, cancellationToken).ConfigureAwait(false);

            // A missing response body gives the generic additional images failure.
            if (response is null)
                throw new Exception("Additional images upload failed");

            // A case-insensitive ok returns the updated item from Result.
            if (response.Status.IsEqualsIgnoreCase("ok"))
                return response.Result;
            // The service's error text is added to the message.
            if (response.Status.IsMatchingIgnoreCase("error"))
                throw new Exception("Additional images upload failed: " + response.Error);

            // Any other status throws without details.
            throw new Exception("Additional images upload failed");
        }

        /// <summary>
        /// Both the model name and the non-nullable category id go in the query string of a GET,
        /// and the envelope is returned for the caller to read.
        /// </summary>
        public Task<Response<ItemExistResponse>> IsItemExistAsync(string modelName, int categoryId, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemExistResponse>>("api/v1/items/IsModelExist", Method.Get, token, request => request
                .AddQueryParameterIfNotNull("modelName", modelName)
                .AddQueryParameterIfNotNull("categoryId", categoryId),
                cancellationToken);

        /// <summary>
        /// Returns the non-generic Response, so the caller gets only the status of the delete and
        /// no item data.
        /// </summary>
        public Task<Response> DeleteItemAsync(string itemId, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response>($"api/v1/items/{itemId}", Method.Delete, token, cancellationToken);

        /// <summary>
        /// Reads the voting state at the item's voting path. It returns the same response type as
        /// VoteAsync, so a caller can treat both replies the same way.
        /// </summary>
        public Task<Response<ItemVotingStatusResponse>> GetVotingStatusAsync(string itemId, string? token = null,
            CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemVotingStatusResponse>>($"api/v1/items/{itemId}/voting", Method.Get, token,
                cancellationToken);

        /// <summary>
        /// The only method here that sends an object with RestSharp's AddBody instead of separate
        /// parameters, so itemVoteRequest is serialized as the request body.
        /// </summary>
        public Task<Response<ItemVotingStatusResponse>> VoteAsync(string itemId, ItemVoteRequest itemVoteRequest, string? token = null, CancellationToken cancellationToken = default)
            => SendRequestAsync<Response<ItemVotingStatusResponse>>($"api/v1/items/{itemId}/vote", Method.Post, token,
                request => request.AddBody(itemVoteRequest),
                cancellationToken);
    }
}
