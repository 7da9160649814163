/*
 * Wraps the server's personal item endpoints under api/v1/personalItems. Each public method builds
 * a relative path and an HTTP method and hands them, with the optional token and cancellation
 * token, to the inherited SendRequestAsync. Some calls also pass a lambda that adds query
 * parameters, files or form fields to the RestSharp request. Read, link, share, copy and delete
 * calls return the server's Response wrapper to the caller unchanged. The three upload methods
 * instead receive a PersonalItemUploadResponse, check its status themselves, and either return the
 * item or throw.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.BaseUrl;
using Library.Api.Base;
using Library.Api.PersonalItems.Requests;
using Library.Api.PersonalItems.Responses;
using RestSharp;
using Pri.LongPath;
using System.Linq;
using Library.Infrastructure.Extensions;
using Library.Api.Extensions;

namespace Library.Api.PersonalItems;

/// <summary>
/// Holds no state of its own; the base URL and error handling come from the ApiBase dependencies.
/// </summary>
public class PersonalItemsApi : ApiBase, IPersonalItemsApi
{
    /// <summary>
    /// Both dependencies go straight to ApiBase; nothing else is set up here.
    /// </summary>
    public PersonalItemsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler)
        :base(baseUrlProvider, requestErrorHandler)
    {
    }

    public Task<Response<IReadOnlyCollection<PersonalItemResponse>>> GetAsync(string? token = null, CancellationToken cancellationToken = default)
    {
        // Uses the overload without a request lambda, so no query string or body is added.
        return SendRequestAsync<Response<IReadOnlyCollection<PersonalItemResponse>>>("api/v1/personalItems", Method.Get, token, cancellationToken);
    }
     
    public Task<Response<PersonalItemResponse>> GetItemAsync(string id, string? token = null, CancellationToken cancellationToken = default)
    {
        return SendRequestAsync<Response<PersonalItemResponse>>($"api/v1/personalItems/{ id }", Method.Get, token, cancellationToken);
    }

    public Task<Response<PersonalItemModelResponse>> GetItemLinkAsync(string id, string? token = null, CancellationToken cancellationToken = default)
    {
        return SendRequestAsync<Response<PersonalItemModelResponse>>($"api/v1/personalItems/{ id }/link", Method.Get, token, cancellationToken);
    }

    public Task<Response<string>> CreateItemLinkAsync(string? token = null, CancellationToken cancellationToken = default)
    {
        // Posts with no parameters or body; the string the server returns comes back inside the
        // Response wrapper.
        return SendRequestAsync<Response<string>>("api/v1/personalItems/TempLink", Method.Post, token, cancellationToken);
    }

    public Task<Response<string>> DeleteItemLinkAsync(string? key, string? token = null, CancellationToken cancellationToken = default)
    {
        return SendRequestAsync<Response<string>>("api/v1/personalItems/TempLink", Method.Delete, token, request =>
        {
            // A null key leaves the query parameter out entirely, so the DELETE goes to TempLink
            // with no key at all.
            request.AddQueryParameterIfNotNull("key", key);
            
        }, cancellationToken);
    }

    /// <summary>
    /// Sends the item metadata and images as one multipart POST and returns the created item,
    /// throwing on any outcome other than an "ok" status.
    /// </summary>
    public async Task<PersonalItemResponse> UploadItemAsync(PersonalItemUploadRequest item,
        FileInfo imageFile, 
        IEnumerable<FileInfo>? additionalImageFiles = null, 
        string? token = null,
        CancellationToken cancellationToken = default)
    {
        // The response type is PersonalItemUploadResponse rather than Response<T>, which is why
        // the status checks after the await are done here.
        var response = await SendRequestAsync<PersonalItemUploadResponse>("api/v1/personalItems", Method.Post, token, request =>
        {
            // Each field is added only when its value is non-null, and collections are added
            // through the plural AddParametersIfNotNull. Each IsEmpty flag has three states: a
            // null list gives a null flag, which is omitted, while an empty list gives true and a
            // list with entries gives false. For example, ItemMaterials = [] sends no
            // ItemMaterials entries but sends IsEmptyItemMaterials=true, so the emptiness still
            // reaches the request. UnusedValue is the constant 1 and so is always sent.
            request
                .AddFileIfNotNull("imageFile", imageFile)
                .AddFilesIfNotNull("additionalImageFiles", additionalImageFiles)
                .AddParameterIfNotNull("Name", item.Name)
                .AddParameterIfNotNull("ItemType", item.ItemType)
                .AddParameterIfNotNull("ItemForm", item.ItemForm)
                .AddParameterIfNotNull("ItemRender", item.ItemRender)
                .AddParameterIfNotNull("ItemMapping", item.ItemMapping)
                .AddParameterIfNotNull("CategoryId", item.CategoryId)
                .AddParameterIfNotNull("Description", item.Description)
                .AddParameterIfNotNull("FileLink", item.FileLink)
                .AddParameterIfNotNull("FileSize", item.FileSize)
                .AddParameterIfNotNull("FileHash", item.FileHash)
                .AddParameterIfNotNull("TrianglesNumber", item.TrianglesNumber)
                .AddParametersIfNotNull("ItemMaterials", item.ItemMaterials)
                .AddParameterIfNotNull("IsEmptyItemMaterials", item.ItemMaterials == null ? (bool?)null : item.ItemMaterials.Any() != true)
                .AddParametersIfNotNull("Dimensions", item.Dimensions)
                .AddParameterIfNotNull("IsEmptyDimensions", item.Dimensions == null ? (bool?)null : item.Dimensions.Any() != true)
                .AddParameterIfNotNull("MaxVersion", item.MaxVersion)
                .AddParameterIfNotNull("TextureImageDepth", item.TextureImageDepth)
                .AddParameterIfNotNull("TextureImageWidth", item.TextureImageWidth)
                .AddParameterIfNotNull("TextureImageHeight", item.TextureImageHeight)
                .AddParameterIfNotNull("TextureType", item.TextureType)
                .AddParametersIfNotNull("TextureFileSorts", item.TextureFileSorts)
                .AddParameterIfNotNull("IsEmptyTextureFileSorts", item.TextureFileSorts == null ? (bool?)null : item.TextureFileSorts.Any() != true)
                .AddParametersIfNotNull("TextureFileNames", item.TextureFileNames)
                .AddParameterIfNotNull("IsEmptyTextureFileNames", item.TextureFileNames == null ? (bool?)null : item.TextureFileNames.Any() != true)
                .AddParametersIfNotNull("TextureFileImageDepths", item.TextureFileImageDepths)
                .AddParameterIfNotNull("IsEmptyTextureFileImageDepths", item.TextureFileImageDepths == null ? (bool?)null : item.TextureFileImageDepths.Any() != true)
                .AddParametersIfNotNull("TextureFileTypes", item.TextureFileTypes)
                .AddParameterIfNotNull("IsEmptyTextureFileTypes", item.TextureFileTypes == null ? (bool?)null : item.TextureFileTypes.Any() != true)
                .AddParameterIfNotNull("ClientVersion", item.ClientVersion)
                .AddParameterIfNotNull("UnusedValue", 1);

            // Forces multipart encoding even when imageFile and additionalImageFiles are both
            // null. Without it, RestSharp would send only the form fields, without multipart.
            request.AlwaysMultipartFormData = true;
        }, cancellationToken).ConfigureAwait(false);
        // A null result from the base call becomes a generic failure, with no server error text
        // available.
        if (response == null)
            throw new Exception("File upload failed");
        // A status of "ok" in any letter case returns the item.
        if (response.Status.IsEqualsIgnoreCase("ok"))
            return response.Result;
        // An "error" status includes the server's Error text in the message. Any other status
        // falls through to the plain failure below.
        if (response.Status.IsMatchingIgnoreCase("error"))
            throw new Exception("File upload failed: " + response.Error);
        throw new Exception("File upload failed");
    }

    /// <summary>
    /// Sends the same form fields as UploadItemAsync, as a PUT to the item's updateModel path, but
    /// with no additional image files. A field added to or removed from one method's list has to be
    /// mirrored in the other.
    /// </summary>
    public async Task<PersonalItemResponse> UpdateItemModelAsync(string itemId,
        PersonalItemUploadRequest item, 
        FileInfo imageFile, 
        string? token = null,
        CancellationToken cancellationToken = default)
    {
        var response = await SendRequestAsync<PersonalItemUploadResponse>($"api/v1/personalItems/{itemId}/updateModel", Method.Put, token, request =>
        {
            // The field list and IsEmpty flag logic match UploadItemAsync line for line.
            request
                .AddFileIfNotNull("imageFile", imageFile)
                .AddParameterIfNotNull("Name", item.Name)
                .AddParameterIfNotNull("ItemType", item.ItemType)
                .AddParameterIfNotNull("ItemForm", item.ItemForm)
                .AddParameterIfNotNull("ItemRender", item.ItemRender)
                .AddParameterIfNotNull("ItemMapping", item.ItemMapping)
                .AddParameterIfNotNull("CategoryId", item.CategoryId)
                .AddParameterIfNotNull("Description", item.Description)
                .AddParameterIfNotNull("FileLink", item.FileLink)
                .AddParameterIfNotNull("FileSize", item.FileSize)
                .AddParameterIfNotNull("FileHash", item.FileHash)
                .AddParameterIfNotNull("TrianglesNumber", item.TrianglesNumber)
                .AddParametersIfNotNull("ItemMaterials", item.ItemMaterials)
                .AddParameterIfNotNull("IsEmptyItemMaterials", item.ItemMaterials == null ? (bool?)null : item.ItemMaterials.Any() != true)
                .AddParametersIfNotNull("Dimensions", item.Dimensions)
                .AddParameterIfNotNull("IsEmptyDimensions", item.Dimensions == null ? (bool?)null : item.Dimensions.Any() != true)
                .AddParameterIfNotNull("MaxVersion", item.MaxVersion)
                .AddParameterIfNotNull("TextureImageDepth", item.TextureImageDepth)
                .AddParameterIfNotNull("TextureImageWidth", item.TextureImageWidth)
                .AddParameterIfNotNull("TextureImageHeight", item.TextureImageHeight)
                .AddParameterIfNotNull("TextureType", item.TextureType)
                .AddParametersIfNotNull("TextureFileSorts", item.TextureFileSorts)
                .AddParameterIfNotNull("IsEmptyTextureFileSorts", item.TextureFileSorts == null ? (bool?)null : item.TextureFileSorts.Any() != true)
                .AddParametersIfNotNull("TextureFileNames", item.TextureFileNames)
                .AddParameterIfNotNull("IsEmptyTextureFileNames", item.TextureFileNames == null ? (bool?)null : item.TextureFileNames.Any() != true)
                .AddParametersIfNotNull("TextureFileImageDepths", item.TextureFileImageDepths)
                .AddParameterIfNotNull("IsEmptyTextureFileImageDepths", item.TextureFileImageDepths == null ? (bool?)null : item.TextureFileImageDepths.Any() != true)
                .AddParametersIfNotNull("TextureFileTypes", item.TextureFileTypes)
                .AddParameterIfNotNull("IsEmptyTextureFileTypes", item.TextureFileTypes == null ? (bool?)null : item.TextureFileTypes.Any() != true)
                .AddParameterIfNotNull("ClientVersion", item.ClientVersion)
                .AddParameterIfNotNull("UnusedValue", 1);

            // Keeps the request multipart when imageFile is null, as in the upload.
            request.AlwaysMultipartFormData = true;
        }, cancellationToken).ConfigureAwait(false);
        // Status handling and exception messages are the same as in UploadItemAsync, so callers
        // cannot tell the two failures apart by message.
        if (response == null)
            throw new Exception("File upload failed");
        if (response.Status.IsEqualsIgnoreCase("ok"))
            return response.Result;
        if (response.Status.IsMatchingIgnoreCase("error"))
            throw new Exception("File upload failed: " + response.Error);
        throw new Exception("File upload failed");
    }

    /// <summary>
    /// Replaces or extends an item's additional images. The images go as files, and the
    /// isNotRemoveOld switch goes in the query string.
    /// </summary>
    public async Task<PersonalItemResponse> UpdateAdditionalImagesAsync(string itemId,
        bool isNotRemoveOld,
        IEnumerable<FileInfo>? additionalImages,
        string? token = null,
        CancellationToken cancellationToken = default)
    {
        var response = await SendRequestAsync<PersonalItemUploadResponse>($"api/v1/personalItems/{itemId}/updateAdditionalImages", Method.Put, token, request =>
        {
            // isNotRemoveOld is a non-nullable bool, so the IfNotNull check always passes and the
            // flag is always sent. A null additionalImages list attaches no files.
            request
                .AddFilesIfNotNull("additionalImageFiles", additionalImages)
                .AddQueryParameterIfNotNull("isNotRemoveOld", isNotRemoveOld);
        }, cancellationToken).ConfigureAwait(false);
        // Same three-way status check as the other uploads, with its own message text.
        if (response == null)
            throw new Exception("Additional images upload failed");
        if (response.Status.IsEqualsIgnoreCase("ok"))
            return response.Result;
        if (response.Status.IsMatchingIgnoreCase("error"))
            throw new Exception("Additional images upload failed: " + response.Error);
        throw new Exception("Additional images upload failed");
    }

    /// <summary>
    /// Asks whether a model name already exists in a category.
    /// </summary>
    public Task<Response<PersonalItemExistResponse>> IsItemExistAsync(string modelName, int categoryId, string? token = null, CancellationToken cancellationToken = default)
    {
        return SendRequestAsync<Response<PersonalItemExistResponse>>($"api/v1/personalItems/IsModelExist", Method.Get, token, request =>
        {
            // Only modelName can be omitted, when null. categoryId is an int and is therefore
            // always sent, even when it is 0.
            request
                .AddQueryParameterIfNotNull("modelName", modelName)
                .AddQueryParameterIfNotNull("categoryId", categoryId);
        }, cancellationToken);
    }

    public Task<Response> DeleteItemAsync(string itemId, string? token = null, CancellationToken cancellationToken = default)
    {
        // Uses the non-generic Response, because the caller gets only the status and no item back.
        return SendRequestAsync<Response>($"api/v1/personalItems/{itemId}", Method.Delete, token, cancellationToken);
    }

    public Task<Response<PersonalItemResponse>> AddShareAsync(string itemId, string? token = null, CancellationToken cancellationToken = default)
    {
        // Shares the path with DeleteShareAsync; only the HTTP method differs, POST here and
        // DELETE there.
        return SendRequestAsync<Response<PersonalItemResponse>>($"api/v1/personalItems/{itemId}/share", Method.Post, token, cancellationToken);
    }

    public Task<Response<PersonalItemResponse>> DeleteShareAsync(string itemId, string? token = null, CancellationToken cancellationToken = default)
    {
        // Returns the item as the server reports it after the share is removed.
        return SendRequestAsync<Response<PersonalItemResponse>>($"api/v1/personalItems/{itemId}/share", Method.Delete, token, cancellationToken);
    }

    public Task<Response<PersonalItemResponse>> AddCopyAsync(string itemId, string? token = null, CancellationToken cancellationToken = default)
    {
        // Posts to the item's copy path with no body; the returned item is whatever the server
        // sends back.
        return SendRequestAsync<Response<PersonalItemResponse>>($"api/v1/personalItems/{itemId}/copy", Method.Post, token, cancellationToken);
    }
}
