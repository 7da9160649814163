/*
 * Downloads items to disk under a chosen root folder, either from a list of ids or from one
 * category after filtering its pages, and returns one state per item. Both public methods first
 * turn the current user into a token and fail early without one, then handle the items one after
 * another through DownloadItemAsync. A failure of a single item is recorded as DownloadingError
 * and the loop goes on, while cancellation is checked around each item and ends the whole call.
 * DownloadItemAsync picks the folder, then fetches the link, archive, preview image and additional
 * images, and can unpack the archive. If a later step fails, it deletes the files that earlier
 * steps wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Images;
using Library.Api.ItemDownloaderApi;
using Library.Common;
using Library.Data.Providers.Vendors;
using Library.Domain;
using Library.Domain.DTO;
using Library.Domain.Enums;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Logic.DownloadQueue;
using Library.Logic.Network.Models;
using Library.Logic.Users;
using Library.Logic.Users.Models;
using Library.Services.Items;
using Library.Domain.Models;
using Library.Services.Helpers;

namespace Library.Logic.ItemsCustomDownloader
{
    /// <summary>
    /// Класс инкапсулирует в себе логику скачивания итемов и информации о них
    /// </summary>
    public class ItemsCustomDownloader : IItemsCustomDownloader
    {
        private readonly IImageApi _imageApi;
        private readonly IFileProvider _fileProvider;
        private readonly IItemsService _itemsService;
        private readonly IUserProvider _userProvider;
        private readonly IPathProvider _pathProvider;
        private readonly IVendorsProvider _vendorsProvider;
        private readonly IDirectoryProvider _directoryProvider;
        private readonly IItemDownloaderApi _itemDownloaderApi;
        /// <summary>
        /// Used only to unpack a downloaded archive when unpackArchives is set.
        /// </summary>
        private readonly IDownloadTaskQueue _downloadTaskQueue;

        public ItemsCustomDownloader(
            IImageApi imageApi,
            IFileProvider fileProvider,
            IItemsService itemsService,
            IUserProvider userProvider,
            IPathProvider pathProvider,
            IVendorsProvider vendorsProvider,
            IDirectoryProvider directoryProvider,
            IItemDownloaderApi itemDownloaderApi,
            IDownloadTaskQueue downloadTaskQueue)
        {
            _imageApi = imageApi;
            _fileProvider = fileProvider;
            _itemsService = itemsService;
            _userProvider = userProvider;
            _pathProvider = pathProvider;
            _vendorsProvider = vendorsProvider;
            _directoryProvider = directoryProvider;
            _itemDownloaderApi = itemDownloaderApi;
            _downloadTaskQueue = downloadTaskQueue;
        }

        /// <inheritdoc cref="IItemsCustomDownloader.DownloadItemsAsync"/>
        public async Task<List<CategoryDownloadState>> DownloadItemsAsync(
            string pathToSave,
            IReadOnlyCollection<string> itemIds,
            bool guidAsFolderName,
            bool splitByVendors,
            bool unpackArchives,
            bool overwrite,
            IProgress<(int countLoaded, int countAll)> progress = null,
            CancellationToken cancellationToken = default)
        {
            var userInfo = await _userProvider.GetUserInfoAsync().ConfigureAwait(false);
            // A failed user lookup also yields an empty token, so it ends in the same "log in"
            // exception as a missing token.
            var token = userInfo.IsFaulted ? string.Empty : userInfo.Value.Token;

            if (token.IsNullOrWhiteSpace())
            {
                throw new Exception("Необходимо залогиниться");
            }

            // Progress starts at (0, total) before any request, so the caller sees the total at
            // once.
            progress?.Report((0, itemIds.Count));

            var count = 0;

            var result = new List<CategoryDownloadState>();

            foreach (var itemId in itemIds)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Only a faulted result becomes a per-item error below, because this call sits
                // outside the try and an exception it throws ends the whole method.
                var itemResult = await _itemsService.GetItemAsync(itemId, token, cancellationToken).ConfigureAwait(false);

                try
                {
                    if (itemResult.IsFaulted)
                    {
                        result.Add(new CategoryDownloadState(itemId, ItemState.DownloadingError, string.Empty, itemResult.Exception));
                        // Reported here because continue skips the report at the end of the loop,
                        // so count still grows by one for each id.
                        progress?.Report((++count, itemIds.Count));
                        continue;
                    }

                    // A null category leaves the category segment of the folder path empty.
                    var path = await DownloadItemAsync(pathToSave, null, itemResult.Value, overwrite, guidAsFolderName, unpackArchives, splitByVendors, token, cancellationToken)
                        .ConfigureAwait(false);

                    // The path is the item folder, which may be an existing non-empty folder left
                    // untouched when overwrite is false.
                    result.Add(new CategoryDownloadState(itemId, ItemState.Cached, path));
                }
                catch (Exception e)
                {
                    // This also catches cancellation raised inside the download, and the check
                    // after it then rethrows it once the item is recorded.
                    result.Add(new CategoryDownloadState(itemId, ItemState.DownloadingError, string.Empty, e));
                }

                cancellationToken.ThrowIfCancellationRequested();

                progress?.Report((++count, itemIds.Count));
            }

            return result;
        }

        /// <inheritdoc cref="IItemsCustomDownloader.DownloadCategoryAsync"/>
        public async Task<List<CategoryDownloadState>> DownloadCategoryAsync(
            string pathToSave,
            CategoryItem categoryItem,
            IReadOnlyCollection<VendorItem> vendorItems,
            bool onlyWithAuthor,
            bool onlyWithoutAdditionalImages,
            int? topPopular,
            bool guidAsFolderName,
            bool splitByVendors,
            bool unpackArchives,
            bool overwrite,
            IProgress<(int countLoaded, int countAll)> progress = null,
            CancellationToken cancellationToken = default)
        {
            if (pathToSave.IsNullOrWhiteSpace())
            {
                throw new Exception("Выберите папку для сохранения");
            }

            var userInfo = await _userProvider.GetUserInfoAsync().ConfigureAwait(false);
            var token = userInfo.IsFaulted ? string.Empty : userInfo.Value.Token;

            if (token.IsNullOrWhiteSpace())
            {
                throw new Exception("Необходимо залогиниться");
            }

            // A null HasAdminRole counts as not admin. Value is read only after the token check,
            // which a faulted lookup cannot pass.
            if (userInfo.Value.HasAdminRole != true)
            {
                throw new Exception("Нужны права администратора");
            }

            // The info result supplies PartsCount, the number of pages to request.
            var infoResult = await _itemsService.GetInfoAsync(token, categoryItem.Id, cancellationToken).ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();
            if (infoResult.IsFaulted)
            {
                throw infoResult.Exception;
            }

            // A failed page throws here, before its empty Value could reach SelectMany below.
            var parts = await GetAllPartsAsync(infoResult.Value.PartsCount, categoryItem.Id, token, cancellationToken)
                .ConfigureAwait(false);
            var getFirstFailedResult = parts.GetFirstFailedOrSuccess();
            if (getFirstFailedResult.IsFaulted)
            {
                throw getFirstFailedResult.Exception;
            }

            // Every filter below is deferred LINQ, composed here and run once by ToArray.
            var items = parts.SelectMany(t => t.Value);

            items = items.Where(i => i.ActiveStatus == ItemActiveStatus.Active);

            // A null or empty vendor list turns the vendor filter off instead of matching nothing.
            var vendorIds = vendorItems.EmptyIfNull().Select(vendor => vendor.Id).ToHashSet();

            if (vendorIds.Any())
            {
                items = items.Where(i => vendorIds.Contains(i.VendorId));
            }

            if (onlyWithAuthor)
            {
                items = items.Where(i => i.CreatedBy.IsSignificant());
            }

            if (onlyWithoutAdditionalImages)
            {
                // Items whose AdditionalImages is null count as having none.
                items = items.Where(i => i.AdditionalImages == null || !i.AdditionalImages.Any());
            }

            if (topPopular != null)
            {
                // Sorting runs after the other filters, so the top N are picked among matching
                // items only; for example, topPopular 3 with 10 matches keeps the 3 with the most
                // Touches, and ties keep page order. A value of 0 leaves nothing and triggers the
                // exception below.
                items = items.OrderByDescending(i => i.Touches)
                    .Take(topPopular.Value);
            }

            var categoryItems = items.ToArray();

            if (!categoryItems.Any())
            {
                // An empty result is an error, not an empty list, so the caller never receives
                // zero states from this method.
                throw new Exception("Итемов по выбранным фильтрам не нашлось");
            }

            progress?.Report((0, categoryItems.Length));

            var count = 0;

            var result = new List<CategoryDownloadState>();

            foreach (var downloadItem in categoryItems)
            {
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    var path = await DownloadItemAsync(pathToSave, categoryItem, downloadItem, overwrite, guidAsFolderName, unpackArchives, splitByVendors, token, cancellationToken)
                        .ConfigureAwait(false);

                    result.Add(new CategoryDownloadState(downloadItem.Id, ItemState.Cached, path));
                }
                catch (Exception ex)
                {
                    result.Add(new CategoryDownloadState(downloadItem.Id, ItemState.DownloadingError, string.Empty, ex));
                }

                cancellationToken.ThrowIfCancellationRequested();

                progress?.Report((++count, categoryItems.Length));
            }

            return result;
        }

        /// <summary>
        /// Возвращает все страницы с информацией об итемах
        /// </summary>
        private Task<TryResult<IReadOnlyCollection<ItemDto>>[]> GetAllPartsAsync(int itemParts, int? categoryId, string token, CancellationToken cancellationToken)
        {
            // Shared by all page lambdas: once one page fails, any lambda that runs afterwards
            // returns without sending a request.
            var isBreak = false;

            // One lambda per page index from 0 to itemParts - 1; an itemParts of 0 gives an empty
            // array.
            return Enumerable.Range(0, itemParts)
                .WaitAllByPartsAsync(
                    async page =>
                    {
                        if (isBreak)
                        {
                            // A skipped page yields a null payload, not a failure.
                            return ((IReadOnlyCollection<ItemDto>)null).ToTryResult();
                        }

                        var result = await _itemsService.GetPartAsync(page, token, categoryId, cancellationToken)
                            .ConfigureAwait(false);

                        if (result.IsFaulted)
                        {
                            isBreak = true;
                        }

                        // Checked after the request, so a page that completes after cancellation
                        // throws instead of returning its data.
                        cancellationToken.ThrowIfCancellationRequested();
                        return result;
                    },
                    ThreadLoading.High,
                    cancellationToken);
        }

        /// <summary>
        /// Скачивает итем
        /// </summary>
        private async Task<string> DownloadItemAsync(
            string rootPath,
            CategoryItem categoryItem,
            ItemDto item,
            bool overwrite,
            bool guidAsFolderName,
            bool unpackArchives,
            bool splitByVendors,
            string token,
            CancellationToken cancellationToken)
        {
            // An empty folder means the vendor could not be resolved; the item fails.
            var itemFolder = await GetItemFolderAsync(rootPath, categoryItem, item, guidAsFolderName, splitByVendors).ConfigureAwait(false);

            // Если не удалось получить папку итема, скачивание не выполняется
            if (itemFolder.IsNullOrEmpty())
            {
                throw new InvalidOperationException($"Vendor {item.VendorId} of item {item.Id} is not found");
            }

            // A name such as ".." would lead out of the chosen folder; the item fails instead.
            if (!Path.GetFullPath(itemFolder).StartsWith(Path.GetFullPath(rootPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                // For example, root D:\Out and folder D:\Out\Cat\Lamp pass, while a folder that
                // resolves to D:\ or to D:\Out itself fails, because the path must begin with the
                // root plus a separator.
                throw new InvalidOperationException($"Folder of item {item.Id} is outside {rootPath}");
            }

            // With overwrite off, a folder holding any file at any depth counts as already
            // downloaded and no request is made; an existing empty folder is still downloaded
            // into.
            if (!overwrite && _directoryProvider.Exists(itemFolder)
                           && _directoryProvider.GetFiles(itemFolder, "*", SearchOption.AllDirectories).Any())
            {
                return itemFolder;
            }

            // The cleaned name is the base for the archive, the preview image and the additional
            // image file names.
            var itemName = _pathProvider.RemoveInvalidFileNameChars(item.Name);
            var archivePath = _pathProvider.Combine(itemFolder, $"{itemName}.7z");
            // No extension yet; DownloadItemImageAsync appends one based on the Content-Type of
            // the response.
            var imagePathWithoutExtension = _pathProvider.Combine(itemFolder, itemName);
            var additionalImagePath = _pathProvider.Combine(itemFolder, "images");

            // Removes an archive left by an earlier run before the new download writes to the same
            // path.
            _fileProvider.Delete(archivePath);

            var linkResult = await _itemsService.GetItemLinkAsync(item.Id, token, cancellationToken).ConfigureAwait(false);
            if (linkResult.IsFaulted)
            {
                throw linkResult.Exception;
            }

            var itemDownloadResult = await _itemDownloaderApi.TryDownloadItemAsync(linkResult.Value.Link, archivePath, null, cancellationToken)
                .ConfigureAwait(false);
            if (itemDownloadResult.IsFaulted)
            {
                // The partly written archive is removed so a failed item does not leave a file
                // that would count as downloaded next time.
                _fileProvider.Delete(archivePath);
                throw itemDownloadResult.Exception;
            }

            // If this fails, only the archive needs deleting here, since
            // DownloadImageInternalAsync already removes its own temp file.
            var imageDownloadResult = await DownloadItemImageAsync(item.Id, imagePathWithoutExtension, ImageSize.Large, token, cancellationToken)
                .ConfigureAwait(false);

            if (imageDownloadResult.IsFaulted)
            {
                _fileProvider.Delete(archivePath);
                throw imageDownloadResult.Exception;
            }

            // Additional images are numbered from 1 with two digits, such as "Lamp 01.jpg" and
            // "Lamp 02.png", each taking the extension from LargeExt.
            var itemIndex = 1;

            foreach (var additionalImage in item.AdditionalImages ?? Enumerable.Empty<ImageDto>())
            {
                // The images folder is created only when at least one additional image exists.
                _directoryProvider.CreateDirectoryIfMissing(additionalImagePath);

                var filePath = _pathProvider.Combine(additionalImagePath, $"{itemName} {itemIndex++:D2}{additionalImage.LargeExt}");
                var additionalImageResult = await DownloadItemAdditionalImageAsync(additionalImage.Id, filePath, ImageSize.Large, token, cancellationToken)
                    .ConfigureAwait(false);

                if (additionalImageResult.IsFaulted)
                {
                    _fileProvider.Delete(archivePath);
                    // Value is the final preview path returned by DownloadImageInternalAsync.
                    // Deleting the whole images folder also removes additional images saved before
                    // this one.
                    _fileProvider.Delete(imageDownloadResult.Value);
                    _directoryProvider.Delete(additionalImagePath, true);
                    throw additionalImageResult.Exception;
                }
            }

            if (unpackArchives)
            {
                // The item type is passed along with the archive path to the queue's extraction.
                var result = await _downloadTaskQueue.ExtractArchiveAsync(item.ItemType, archivePath)
                    .ConfigureAwait(false);

                if (result.IsFaulted)
                {
                    // The same cleanup as a failed additional image, so a failed unpack leaves no
                    // archive or images behind.
                    _fileProvider.Delete(archivePath);
                    _fileProvider.Delete(imageDownloadResult.Value);
                    _directoryProvider.Delete(additionalImagePath, true);
                    throw result.Exception;
                }
            }

            // The folder is returned, not the archive path, for both the fresh and the skipped
            // case.
            return itemFolder;
        }

        /// <summary>
        /// Возвращает папку, куда будет сохраняться итем
        /// </summary>
        private async Task<string> GetItemFolderAsync(string rootPath, CategoryItem categoryItem, ItemDto item, bool guidAsFolderName, bool splitByVendors)
        {
            // Если не надо разделять по вендорам
            if (!splitByVendors)
            {
                // Юзаем просто название итема
                return _pathProvider.Combine(
                    rootPath,
                    // Название категории или пустая строка, если категория не указана
                    (categoryItem?.Name).EmptyIfNull(),
                    // Guid или название
                    guidAsFolderName
                        ? item.Id
                        : _pathProvider.RemoveInvalidFileNameChars(item.Name));
            }

            // Requested only when splitting by vendor, and once for each item that reaches this
            // point.
            var vendorsResult = await _vendorsProvider.GetItemsAsync().ConfigureAwait(false);

            // Если не удалось получить вендоров, скачивание не удалось
            if (vendorsResult.IsFaulted)
            {
                throw vendorsResult.Exception;
            }

            // An item whose vendor is not in the list gets an empty folder, and the download
            // fails.
            var vendor = vendorsResult.Value.FirstOrDefault(w => w.Id == item.VendorId);

            if (vendor == null)
            {
                return string.Empty;
            }

            // For example, root D:\Lib, category Chairs, vendor V and name Lamp give
            // D:\Lib\Chairs\V\Lamp, or the item id in place of Lamp when guidAsFolderName is set.
            return _pathProvider.Combine(
                rootPath,
                // Название категории или пустая строка, если категория не указана
                (categoryItem?.Name).EmptyIfNull(),
                vendor.Name,
                // Guid или название
                guidAsFolderName
                    ? item.Id
                    : _pathProvider.RemoveInvalidFileNameChars(item.Name));
        }

        /// <summary>
        /// Скачивает изображение предпросмотра итема
        /// </summary>
        private Task<TryResult<string>> DownloadItemImageAsync(string id, string fileNameWithoutExtension, ImageSize size, string token, CancellationToken cancellationToken = default)
        {
            // addExtension is true because the extension is only known from the response's
            // Content-Type.
            return DownloadImageInternalAsync(
                tempFileName => _imageApi.TryDownloadItemImageAsync(id, tempFileName, size, token, cancellationToken),
                fileNameWithoutExtension,
                true);
        }

        /// <summary>
        /// Скачивает дополнительное изображение итема
        /// </summary>
        private Task<TryResult<string>> DownloadItemAdditionalImageAsync(int id, string fileNameWithExtension, ImageSize size, string token, CancellationToken cancellationToken = default)
        {
            // The caller already put the extension in the name, so none is added.
            return DownloadImageInternalAsync(
                tempFileName => _imageApi.TryDownloadItemImageByIdAsync(id, tempFileName, size, token, cancellationToken),
                fileNameWithExtension,
                false
            );
        }

        /// <summary>
        /// Скачивает поданное в download изображение во временную папку и перемещает в папку назначения
        /// </summary>
        private async Task<TryResult<string>> DownloadImageInternalAsync(Func<string, Task<TryResult<IDictionary<string, string>>>> download, string fileNameWithoutExtension, bool addExtension)
        {
            // The image goes to a temp file first, and only a response that passes the checks
            // below is moved to the destination.
            var tempFileName = _pathProvider.GetTempFileName();

            var tryResult = await download(tempFileName).ConfigureAwait(false);
            // A missing header dictionary is treated as a failure as well, since the Content-Type
            // check needs it.
            if (tryResult.IsFaulted || tryResult.Value == null)
                {
                _fileProvider.Delete(tempFileName);
                return tryResult.ChangePayload();
            }

            if (!tryResult.Value.TryGetValue("Content-Type", out var contentType))
            {
                _fileProvider.Delete(tempFileName);
                return new InvalidOperationException("Missing Content-Type header in download image result").ToFailedTryResult();
            }

            var fileName = fileNameWithoutExtension;

            if (addExtension)
            {
                // An unknown Content-Type fails only when an extension is needed; with
                // addExtension false the header just has to be present.
                if (!ImageHelper.TryGetExtension(contentType, out var extension))
                {
                    _fileProvider.Delete(tempFileName);
                    return new InvalidOperationException("Unknown Content-Type=" + contentType + " header in download image result").ToFailedTryResult();
                }

                fileName += extension;
            }

            // Any earlier file at the destination is cleared first, so the move does not run into
            // an existing file.
            _fileProvider.Delete(fileName);

            try
            {
                _fileProvider.Move(tempFileName, fileName);
            }
            catch (Exception ex)
            {
                // If the move fails, the temp file is removed too.
                _fileProvider.Delete(tempFileName);
                return ex.ToFailedTryResult();
            }

            // The final path goes back to DownloadItemAsync, which uses it to delete the preview
            // if a later step fails.
            return fileName;
        }
    }
}
