/*
 * Declares the item catalogue calls: info, pages, owned and single items with their article, tags
 * and download link, search, drop and generation calls, uploads and edits, existence checks,
 * deletion and votes. Most methods return their body inside the Response envelope, but the four
 * upload and update methods return a bare ItemResponse. FileInfo here is the Pri.LongPath type,
 * since System.IO is not imported.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Items.Requests;
using Library.Api.Items.Responses;
using Library.Api.Subscriptions.Responses;
using Library.Api.Base;
using Pri.LongPath;

namespace Library.Api.Items
{
    public interface IItemsApi
    {
        Task<Response<InfoResponse>> GetInfoAsync(string? token = null, int? categoryId = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns one page of items picked by page; categoryId optionally narrows it, as in
        /// GetInfoAsync and GetOwnedAsync.
        /// </summary>
        Task<Response<IReadOnlyCollection<ItemResponse>>> GetPartAsync(int page, string? token = null, int? categoryId = null, CancellationToken cancellationToken = default);
        Task<Response<IReadOnlyCollection<ItemResponse>>> GetOwnedAsync(string? token = null, int? categoryId = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Every filter is optional; a hit carries only an item Id and Score, so showing full items
        /// takes a further call such as GetItemAsync.
        /// </summary>
        Task<Response<IReadOnlyCollection<ItemSearchResponse>>> SearchAsync(string? token = null, int? categoryId = null, string? searchQuery = null, int[]? colorIndexes = null, FileInfo? imageFile = null, CancellationToken cancellationToken = default);
        Task<Response<ItemResponse>> GetItemAsync(string id, string? token = null, CancellationToken cancellationToken = default);
        Task<Response<ItemArticleResponse>> GetItemArticleAsync(string id, string? token = null, CancellationToken cancellationToken = default);
        Task<Response<ItemTagsResponse>> GetItemTagsAsync(string id, string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Answers with a hash, a link and the domain ItemType rather than the item itself.
        /// </summary>
        Task<Response<ItemModelResponse>> GetItemLinkAsync(string id, string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Both link calls return a plain string body; deletion takes a key.
        /// </summary>
        Task<Response<string>> CreateItemLinkAsync(string? token = null, CancellationToken cancellationToken = default);
        Task<Response<string>> DeleteItemLinkAsync(string key, string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// The four drop calls and PostGenAsync answer with a SubscriptionResponse, whose drop and
        /// generation counters a caller can read after the call.
        /// </summary>
        Task<Response<SubscriptionResponse>> PostDropItemAsync(string id, string? token = null, CancellationToken cancellationToken = default);
        Task<Response<SubscriptionResponse>> PostDropFreeItemAsync(string id, string? token = null, CancellationToken cancellationToken = default);
        Task<Response<SubscriptionResponse>> PostDropPaidItemAsync(string id, string? token = null, CancellationToken cancellationToken = default);
        Task<Response<SubscriptionResponse>> PostDropPersonalItemAsync(string id, string? token = null, CancellationToken cancellationToken = default);
        Task<Response<SubscriptionResponse>> PostGenAsync(string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// The only call here that takes no token.
        /// </summary>
        Task<Response<ItemsPropertiesResponse>> GetItemsPropertiesAsync(CancellationToken cancellationToken = default);
        Task<Response<ItemResponse>> ParseDraftAsync(string externalItemLink, string author, int? categoryId, string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// A new item needs a main image; additional images may be null.
        /// </summary>
        Task<ItemResponse> UploadItemAsync(ItemUploadRequest item, FileInfo imageFile, IEnumerable<FileInfo>? additionalImageFiles = null, string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike UploadItemAsync, the main image may be null here.
        /// </summary>
        Task<ItemResponse> UpdateItemModelAsync(string itemId, ItemUploadRequest item, FileInfo? imageFile, string? token = null, CancellationToken cancellationToken = default);
        Task<ItemResponse> UploadItemDataAsync(string itemId, IEnumerable<FileInfo> itemDataFiles, string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// isNotRemoveOld and isMultiUpload go with the image set; additionalImages may be null.
        /// </summary>
        Task<ItemResponse> UpdateAdditionalImagesAsync(string itemId, bool isNotRemoveOld, bool isMultiUpload, IEnumerable<FileInfo>? additionalImages, string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Looks the model name up within one category; the answer carries the flag and an Id.
        /// </summary>
        Task<Response<ItemExistResponse>> IsItemExistAsync(string modelName, int categoryId, string? token = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Success carries no payload, only the envelope.
        /// </summary>
        Task<Response> DeleteItemAsync(string itemId, string? token = null, CancellationToken cancellationToken = default);
        Task<Response<ItemVotingStatusResponse>> GetVotingStatusAsync(string itemId, string? token = null, CancellationToken cancellationToken = default);
        Task<Response<ItemVotingStatusResponse>> VoteAsync(string itemId, ItemVoteRequest itemVoteRequest, string? token = null, CancellationToken cancellationToken = default);
    }
}
