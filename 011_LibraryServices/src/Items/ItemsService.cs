/*
 * Wraps calls to the item API in one pattern: a connectivity check through _networkCheckService,
 * the API call, a check of the reply's Status and Error, and mapping of the result to a DTO.
 * Failures inside the try blocks come back as failed TryResult values carrying an
 * ItemsServiceException, not as thrown exceptions. Lookups, search, voting, deletion and draft
 * parsing are single request-reply calls. UploadItemAsync is the only multi-step flow. It gets a
 * temporary link, sends the local archive there with _simpleFileUploader and hashes the same file
 * with _cryptHelper. It then creates the item, adds further image and data groups, and reports
 * progress between steps. No method writes to a field, so calls do not depend on each other's
 * order.
 */
using Library.Api.Base;
using Library.Api.Items;
using Library.Api.Items.Requests;
using Library.Domain.DTO;
using Library.Domain.Enums;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Infrastructure.Network;
using Library.Services.ApplicationInfo;
using Library.Services.CryptHelper;
using Library.Services.Exceptions;
using Library.Services.Extensions;
using Library.Services.Helpers;
using Library.Services.Items.Data;
using Library.Services.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Services.Items
{
    /// <summary>
    /// Holds only the injected dependencies, all readonly, so one instance can serve calls in any
    /// order.
    /// </summary>
    public class ItemsService : IItemsService
    {
        /// <summary>
        /// Size limit used when the item data files are split by FileGroups.Split for
        /// UploadItemDataAsync: 5 * 1024 * 1024 = 5,242,880 bytes. The product fits in int before
        /// it is widened to long.
        /// </summary>
        private const long ItemDataFilesQuerySize = 5 * 1024 * 1024;
        /// <summary>
        /// The same 5,242,880-byte limit, used to split the additional images. The first resulting
        /// group travels with the item creation call, and each later group goes through
        /// UpdateAdditionalImagesAsync.
        /// </summary>
        private const long ItemImageFilesQuerySize = 5 * 1024 * 1024;

        /// <summary>
        /// Server endpoints for every operation here; each public method makes at least one call
        /// through it.
        /// </summary>
        private readonly IItemsApi _itemsApi;
        /// <summary>
        /// Used only in UploadItemAsync, to hash the bytes of the archive whose hash goes into the
        /// create request.
        /// </summary>
        private readonly ICryptHelper _cryptHelper;
        /// <summary>
        /// Resolves local paths to file info for search images, item images and data files, and
        /// reads the whole archive for hashing.
        /// </summary>
        private readonly IFileProvider _fileProvider;
        /// <summary>
        /// Used only to push the archive to the temporary link before the item itself is created.
        /// </summary>
        private readonly ISimpleFileUploader _simpleFileUploader;
        /// <summary>
        /// Consulted at the start of each method; a false answer ends the call with a failed result
        /// before any API request.
        /// </summary>
        private readonly INetworkCheckService _networkCheckService;
        /// <summary>
        /// Supplies the version value that item.ToRequest places in the create request.
        /// </summary>
        private readonly IApplicationInfoProvider _applicationInfoProvider;

        /// <summary>
        /// Only stores the dependencies and checks none of them, so a missing one shows up later as
        /// an exception in the method that first uses it.
        /// </summary>
        public ItemsService(IItemsApi itemsApi,
                            ICryptHelper cryptHelper,
                            IFileProvider fileProvider,
                            ISimpleFileUploader simpleFileUploader,
                            INetworkCheckService networkCheckService,
                            IApplicationInfoProvider applicationInfoProvider)
        {
            _itemsApi = itemsApi;
            _cryptHelper = cryptHelper;
            _fileProvider = fileProvider;
            _simpleFileUploader = simpleFileUploader;
            _networkCheckService = networkCheckService;
            _applicationInfoProvider = applicationInfoProvider;
        }

        /// <summary>
        /// Gets summary info for an optional token and category. Its flow is shared by the methods
        /// below: connectivity check, API call, failure if the reply has Status Error or any Error
        /// text, otherwise the mapped result, which converts implicitly into the success form of
        /// TryResult.
        /// </summary>
        public async Task<TryResult<InfoDto>> GetInfoAsync(string? token = default,
                                                           int? categoryId = default,
                                                           CancellationToken cancellationToken = default)
        {
            // The check runs outside the try block and without the cancellation token, so an
            // exception from it reaches the caller rather than becoming a failed result.
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                // The cast turns the failure built by ToFailedTryResult into the typed result.
                // Every method uses this same message for a lost connection.
                return (TryResult<InfoDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetInfoAsync(token, categoryId, cancellationToken)
                                              .ConfigureAwait(false);

                // Either condition fails the call, so a reply whose Status is not Error but which
                // still carries error text counts as a failure. The message embeds both the status
                // and the error text for diagnosis.
                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<InfoDto>)new ItemsServiceException($"Retrieve items parts error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                // Any exception is caught here, including the OperationCanceledException raised
                // when cancellationToken is cancelled. Cancellation is therefore reported as a
                // failed result, with the exception as inner cause, rather than thrown.
                return (TryResult<InfoDto>)new ItemsServiceException($"Can't retrieve items parts from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Fetches one page of items; page is sent to the server as given, with no range check
        /// here.
        /// </summary>
        public async Task<TryResult<IReadOnlyCollection<ItemDto>>> GetPartAsync(int page,
                                                                                 string? token = default,
                                                                                 int? categoryId = default,
                                                                                 CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<IReadOnlyCollection<ItemDto>>)new ItemsServiceException("Network connection error.")
                        .ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetPartAsync(page, token, categoryId, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<IReadOnlyCollection<ItemDto>>)new ItemsServiceException($"Retrieve items part error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // If Result is null, Select throws ArgumentNullException, which the catch below
                // turns into a failed result.
                var result = response.Result.Select(i => i.ToDto());
                // ToArray runs every ToDto mapping once, right now, and the array serves as the
                // IReadOnlyCollection the result needs. An empty server list gives an empty array
                // and still counts as success.
                return result.ToArray();
            }
            catch (Exception exception)
            {
                return (TryResult<IReadOnlyCollection<ItemDto>>)new ItemsServiceException($"Can't retrieve items part from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Same flow as GetPartAsync without paging, using the owned-items endpoint.
        /// </summary>
        public async Task<TryResult<IReadOnlyCollection<ItemDto>>> GetOwnedAsync(string? token = default,
                                                                                 int? categoryId = default,
                                                                                 CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<IReadOnlyCollection<ItemDto>>)new ItemsServiceException("Network connection error.")
                        .ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetOwnedAsync(token, categoryId, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<IReadOnlyCollection<ItemDto>>)new ItemsServiceException($"Retrieve items owned error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // As in GetPartAsync, a null Result ends in a failed result through the catch, and
                // the mapping runs eagerly.
                var result = response.Result.Select(i => i.ToDto());
                return result.ToArray();
            }
            catch (Exception exception)
            {
                return (TryResult<IReadOnlyCollection<ItemDto>>)new ItemsServiceException($"Can't retrieve items owned from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// All search filters are optional and are passed through unchanged; only imageFile is
        /// transformed before sending.
        /// </summary>
        public async Task<TryResult<IReadOnlyCollection<ItemSearchDto>>> SearchAsync(string? token = default,
                                                                                     int? categoryId = default,
                                                                                     string? searchQuery = default,
                                                                                     int[]? colorIndexes = default,
                                                                                     string? imageFile = default,
                                                                                     CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<IReadOnlyCollection<ItemSearchDto>>)new ItemsServiceException("Network connection error.")
                        .ToFailedTryResult();
            }

            try
            {
                // A path that passes IsSignificant is resolved to file info through _fileProvider;
                // otherwise the default value is sent and the search carries no image. Because
                // this runs inside the try, a bad path yields a failed result rather than an
                // exception.
                var file = imageFile.IsSignificant() ? _fileProvider.GetFileInfo(imageFile) : default;

                var response = await _itemsApi.SearchAsync(token, categoryId, searchQuery, colorIndexes, file, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<IReadOnlyCollection<ItemSearchDto>>)new ItemsServiceException($"Retrieve items search error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // Each search hit is mapped to ItemSearchDto and collected into an array, as in
                // the listing methods.
                var result = response.Result.Select(i => i.ToDto());
                return result.ToArray();
            }
            catch (Exception exception)
            {
                return (TryResult<IReadOnlyCollection<ItemSearchDto>>)new ItemsServiceException($"Can't retrieve items search from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Fetches one item by id. The id is passed as given, with no check here for null or empty
        /// text.
        /// </summary>
        public async Task<TryResult<ItemDto>> GetItemAsync(string id,
                                                           string? token = default,
                                                           CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetItemAsync(id, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemDto>)new ItemsServiceException($"Retrieve get item error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemDto>)new ItemsServiceException($"Can't retrieve item from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Same single-item flow as GetItemAsync, but against the article endpoint and mapped to
        /// ItemArticleDto.
        /// </summary>
        public async Task<TryResult<ItemArticleDto>> GetItemArticleAsync(string id,
                                                                         string? token = default,
                                                                         CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemArticleDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetItemArticleAsync(id, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemArticleDto>)new ItemsServiceException($"Retrieve get item article error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemArticleDto>)new ItemsServiceException($"Can't retrieve item article from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Same flow again, returning the tags reply mapped to ItemTagsDto.
        /// </summary>
        public async Task<TryResult<ItemTagsDto>> GetItemTagsAsync(string id,
                                                                   string? token = default,
                                                                   CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemTagsDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetItemTagsAsync(id, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemTagsDto>)new ItemsServiceException($"Retrieve get item tags error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemTagsDto>)new ItemsServiceException($"Can't retrieve item tags from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Same flow, mapping the link reply to ItemModelDto.
        /// </summary>
        public async Task<TryResult<ItemModelDto>> GetItemLinkAsync(string id,
                                                                    string? token = default,
                                                                    CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemModelDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetItemLinkAsync(id, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemModelDto>)new ItemsServiceException($"Retrieve get item link error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemModelDto>)new ItemsServiceException($"Can't retrieve item link from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Unlike the listing methods, categoryId is required here. The name and category go to the
        /// server, and its reply is mapped to ItemExistDto.
        /// </summary>
        public async Task<TryResult<ItemExistDto>> IsItemExistAsync(string name,
                                                                    int categoryId,
                                                                    string? token = default,
                                                                    CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemExistDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.IsItemExistAsync(name, categoryId, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemExistDto>)new ItemsServiceException($"Retrieve item exists error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemExistDto>)new ItemsServiceException($"Can't retrieve item exists from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Takes no token or filters; only the cancellation token is forwarded.
        /// </summary>
        public async Task<TryResult<ItemsPropertiesDto>> GetItemsPropertiesAsync(CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemsPropertiesDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetItemsPropertiesAsync(cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemsPropertiesDto>)new ItemsServiceException($"Retrieve item properties error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemsPropertiesDto>)new ItemsServiceException($"Can't retrieve item properties from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Forwards the external link, author and optional category to the server and maps the item
        /// it returns. No local file is read or written here.
        /// </summary>
        public async Task<TryResult<ItemDto>> ParseDraftAsync(string externalItemLink,
                                                              string author,
                                                              int? categoryId,
                                                              string? token = default,
                                                              CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.ParseDraftAsync(externalItemLink, author, categoryId, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemDto>)new ItemsServiceException($"Retrieve parse draft error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemDto>)new ItemsServiceException($"Can't retrieve parse draft from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// The archive goes to a temporary link first, then the item is created with its main image
        /// and the first group of additional images; the other image groups and the item data
        /// follow in groups of at most 5 MB. The temporary link is removed at the end either way.
        /// </summary>
        public async Task<TryResult<ItemDto>> UploadItemAsync(UploaderModelItem item,
                                                              string token = default,
                                                              Action<UploadItemProgress> progress = default,
                                                              CancellationToken cancellationToken = default)
        {
            // When offline, no link has been requested yet, so there is nothing for the finally
            // block to remove.
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemDto>)new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            // One progress object is reused for every report. Its flags only accumulate, so a
            // callback that keeps the reference also sees later changes.
            var uploadProgress = new UploadItemProgress();
            // Stays null until a link is received; that null is how the finally block knows there
            // is nothing to remove.
            string? link = null;

            try
            {
                var linkResponse = await _itemsApi.CreateItemLinkAsync(token, cancellationToken)
                                                  .ConfigureAwait(false);

                if (linkResponse.Status == ResponseStatus.Error || !linkResponse.Error.IsNullOrEmpty())
                {
                    // Returning here leaves link null, so the finally block sends no removal.
                    return (TryResult<ItemDto>)new ItemsServiceException($"Retrieve item link error: [{linkResponse.Status}] {linkResponse.Error}")
                                .ToFailedTryResult();
                }

                // From here on, every exit passes through the finally block that removes this
                // link. That includes a failed file upload and a thrown exception.
                link = linkResponse.Result;

                // Progress<int> runs the callback through the synchronization context current when
                // it was constructed, or on the thread pool if there is none. Each reported value
                // is written to item.UploadPathProgress.
                var uploadResult = await _simpleFileUploader.TryUploadFileAsync(link, item.Path,
                                                                                new Progress<int>(p => item.UploadPathProgress = p),
                                                                                cancellationToken: cancellationToken)
                                                            .ConfigureAwait(false);

                // A faulted upload is returned with its own exception as inner cause, and no
                // create request is made.
                if (uploadResult.IsFaulted)
                {
                    return (TryResult<ItemDto>)new ItemsServiceException("Can't upload item file by link", uploadResult.Exception)
                                .ToFailedTryResult();
                }

                // First report; only IsItemUpload is set at this point.
                uploadProgress.IsItemUpload = true;
                progress?.Invoke(uploadProgress);

                // The whole archive is read into memory to hash it, and its length comes from a
                // separate file info call. Both read the local file at item.Path after it has been
                // sent.
                var fileHash = _cryptHelper.CalcHash(_fileProvider.ReadAllBytes(item.Path));
                var request = item.ToRequest(link, _fileProvider.GetFileInfo(item.Path).Length, fileHash, _applicationInfoProvider.GetVersion());
                // The main image is optional; a path that fails IsSignificant sends the default
                // value instead.
                var image = item.Image.IsSignificant() ? _fileProvider.GetFileInfo(item.Image) : default;
                // A null image list counts as empty. ToArray builds the groups once, so First and
                // Skip(1) below see the same split.
                var imageGroups = FileGroups.Split(item.AdditionalImages.EmptyIfNull().Select(_fileProvider.GetFileInfo), ItemImageFilesQuerySize)
                                            .ToArray();

                // The create request carries the main image and the first image group. If Split
                // yields no groups at all, First throws and the catch turns that into a failed
                // result.
                var uploadedItem = await _itemsApi.UploadItemAsync(request, image, imageGroups.First(), token, cancellationToken)
                                                  .ConfigureAwait(false);

                // Second report, sent after the item exists on the server.
                uploadProgress.IsItemSent = true;
                progress?.Invoke(uploadProgress);

                // Remaining image groups are sent in order, and each reply replaces uploadedItem,
                // so the id used next and the final DTO come from the latest server answer. These
                // replies get no Status or Error check, so only a thrown exception stops the
                // sequence.
                foreach (var imageGroup in imageGroups.Skip(1))
                {
                    uploadedItem = await _itemsApi.UpdateAdditionalImagesAsync(uploadedItem.Id, true, item.IsMultiUpload, imageGroup, token, cancellationToken)
                                                  .ConfigureAwait(false);
                }

                // Data files are grouped lazily as the loop runs. Empty groups are skipped so that
                // no data request is sent without files, and a null data list sends nothing.
                foreach (var dataGroup in FileGroups.Split(item.ItemData.EmptyIfNull().Select(_fileProvider.GetFileInfo), ItemDataFilesQuerySize)
                                                    .Where(group => group.Any()))
                {
                    uploadedItem = await _itemsApi.UploadItemDataAsync(uploadedItem.Id, dataGroup, token, cancellationToken)
                                                  .ConfigureAwait(false);
                }

                // Third report; it is sent even when there were no data files to upload.
                uploadProgress.IsItemDataSent = true;
                progress?.Invoke(uploadProgress);

                return uploadedItem.ToDto();
            }
            catch (Exception exception)
            {
                // Failures after creation are reported the same way, so a failed result here does
                // not mean the item is absent from the server.
                return (TryResult<ItemDto>)new ItemsServiceException($"Can't upload item to server", exception)
                            .ToFailedTryResult();
            }
            finally
            {
                // The removal is not given cancellationToken, so it is still requested after a
                // cancelled upload. ContinueWith with an empty body gives a task that completes
                // however the removal ends, so the await never throws.
                if (link != null)
                {
                    // A failed removal does not change the upload result.
                    await _itemsApi.DeleteItemLinkAsync(link, token).ContinueWith(_ => { }).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Returns the non-generic TryResult, so ToFailedTryResult needs no cast here and success
        /// is the shared TryResult.Success value.
        /// </summary>
        public async Task<TryResult> DeleteItemAsync(string itemId,
                                                     string? token = default,
                                                     CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return new ItemsServiceException("Network connection error.").ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.DeleteItemAsync(itemId, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return new ItemsServiceException($"Retrieve delete item error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                // Nothing from the reply is passed back on success; only its Status and Error are
                // inspected.
                return TryResult.Success;
            }
            catch (Exception exception)
            {
                return new ItemsServiceException($"Can't retrieve delete item from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Reads the current voting status of one item, mapped to ItemVotingStatusDto.
        /// </summary>
        public async Task<TryResult<ItemVotingStatusDto>> GetVotingStatusAsync(string itemId,
                                                                               string? token = default,
                                                                               CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemVotingStatusDto>)new ItemsServiceException("Network connection error.")
                        .ToFailedTryResult();
            }

            try
            {
                var response = await _itemsApi.GetVotingStatusAsync(itemId, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemVotingStatusDto>)new ItemsServiceException($"Retrieve item voting statuses error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemVotingStatusDto>)new ItemsServiceException($"Can't retrieve item voting statuses from server", exception)
                            .ToFailedTryResult();
            }
        }

        /// <summary>
        /// Casts a vote and returns the voting status from the reply. Its error messages match
        /// those of GetVotingStatusAsync, so the two calls cannot be told apart by message alone.
        /// </summary>
        public async Task<TryResult<ItemVotingStatusDto>> VoteAsync(string itemId,
                                                                    ItemVoteDirection direction,
                                                                    string? token = default,
                                                                    CancellationToken cancellationToken = default)
        {
            var isConnected = await _networkCheckService.GetIsConnectedAsync()
                                                        .ConfigureAwait(false);

            if (!isConnected)
            {
                return (TryResult<ItemVotingStatusDto>)new ItemsServiceException("Network connection error.")
                        .ToFailedTryResult();
            }

            try
            {
                // A new request holding only the direction is built for each vote.
                var response = await _itemsApi.VoteAsync(itemId, new ItemVoteRequest { Direction = direction }, token, cancellationToken)
                                              .ConfigureAwait(false);

                if (response.Status == ResponseStatus.Error || !response.Error.IsNullOrEmpty())
                {
                    return (TryResult<ItemVotingStatusDto>)new ItemsServiceException($"Retrieve item voting statuses error: [{response.Status}] {response.Error}")
                                .ToFailedTryResult();
                }

                return response.Result.ToDto();
            }
            catch (Exception exception)
            {
                return (TryResult<ItemVotingStatusDto>)new ItemsServiceException($"Can't retrieve item voting statuses from server", exception)
                            .ToFailedTryResult();
            }
        }
    }
}
