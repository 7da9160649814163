/*
 * Mirrors part of IItemsApi for the user's personal items, with PersonalItem request and response
 * types: listing, lookup, link creation and removal, upload, model and image updates, existence
 * check, deletion, sharing and copying. Every call takes an optional token; the three upload and
 * update calls return the item bare, while the rest use the Response envelope.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.PersonalItems.Requests;
using Library.Api.PersonalItems.Responses;
using Pri.LongPath;

namespace Library.Api.PersonalItems;

public interface IPersonalItemsApi
{
    Task<Response<IReadOnlyCollection<PersonalItemResponse>>> GetAsync(string? token = null, CancellationToken cancellationToken = default);
    Task<Response<PersonalItemResponse>> GetItemAsync(string id, string? token = null, CancellationToken cancellationToken = default);
    Task<Response<PersonalItemModelResponse>> GetItemLinkAsync(string id, string? token = null, CancellationToken cancellationToken = default);
    Task<Response<string>> CreateItemLinkAsync(string? token = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// The key may be null here, unlike in IItemsApi.DeleteItemLinkAsync.
    /// </summary>
    Task<Response<string>> DeleteItemLinkAsync(string? key, string? token = null, CancellationToken cancellationToken = default);
    Task<PersonalItemResponse> UploadItemAsync(PersonalItemUploadRequest item, FileInfo imageFile, IEnumerable<FileInfo>? additionalImageFiles = null, string? token = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike IItemsApi.UpdateItemModelAsync, the image file is not nullable here.
    /// </summary>
    Task<PersonalItemResponse> UpdateItemModelAsync(string itemId, PersonalItemUploadRequest item, FileInfo imageFile, string? token = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// There is no isMultiUpload flag here; isNotRemoveOld is the only option.
    /// </summary>
    Task<PersonalItemResponse> UpdateAdditionalImagesAsync(string itemId, bool isNotRemoveOld, IEnumerable<FileInfo>? additionalImages, string? token = null, CancellationToken cancellationToken = default);
    Task<Response<PersonalItemExistResponse>> IsItemExistAsync(string modelName, int categoryId, string? token = null, CancellationToken cancellationToken = default);
    Task<Response> DeleteItemAsync(string itemId, string? token = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Sharing, unsharing and copying answer with the affected item.
    /// </summary>
    Task<Response<PersonalItemResponse>> AddShareAsync(string itemId, string? token = null, CancellationToken cancellationToken = default);
    Task<Response<PersonalItemResponse>> DeleteShareAsync(string itemId, string? token = null, CancellationToken cancellationToken = default);
    Task<Response<PersonalItemResponse>> AddCopyAsync(string itemId, string? token = null, CancellationToken cancellationToken = default);
}
