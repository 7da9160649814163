/*
 * Keeps an in-memory cache of categories keyed by id, loaded from the categories repository and
 * synchronised with lists of DTOs received later. After each load or update, FillCategories
 * rebuilds the parent and child links so the items form a tree. Getters read the cache through
 * WaitReadyAndGetValueAsync. Small category images are downloaded into a cache folder under a key
 * built from the category id and the small image size. A valid file already on disk is reused;
 * otherwise DownloadImageHelper fetches the image, and the resulting path, or an empty string on
 * failure, is stored in MainImage.SmallImage.
 */
using Library.Analytics.Logger;
using Library.Api.Images;
using Library.Data.CacheFolderProvider;
using Library.Data.Exceptions;
using Library.Data.ImageValidator;
using Library.Data.Repository.Categories;
using Library.Domain;
using Library.Domain.Entities;
using Library.Domain.DTO;
using Library.Domain.Enums;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Services.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Library.Data.Extensions;
using Library.Data.Helpers;

namespace Library.Data.Providers.Categories
{
    public class CategoriesProvider : BaseProvider<CategoryDto>, ICategoriesProvider
    {
        private readonly IImageApi _imageApi;
        private readonly IFileProvider _fileProvider;
        private readonly IPathProvider _pathProvider;
        private readonly IImageValidator _imageValidator;
        private readonly IDirectoryProvider _directoryProvider;
        private readonly ICacheFolderProvider _cacheFolderProvider;

        /// <summary>
        /// Holds every category, nested ones included. Getters hand out these same objects, and
        /// updates change them in place, so callers see later changes to names and parents.
        /// </summary>
        private readonly ConcurrentDictionary<int, CategoryItem> _categories = new ConcurrentDictionary<int, CategoryItem>();

        private readonly ICategoriesRepository _categoriesRepository;

        public CategoriesProvider(ILogger logger, IImageApi imageApi, IFileProvider fileProvider, IPathProvider pathProvider, IImageValidator imageValidator, IDirectoryProvider directoryProvider, ICacheFolderProvider cacheFolderProvider, ICategoriesRepository categoriesRepository)
            : base(logger)
        {
            _imageApi = imageApi;
            _fileProvider = fileProvider;
            _pathProvider = pathProvider;
            _imageValidator = imageValidator;
            _directoryProvider = directoryProvider;
            _cacheFolderProvider = cacheFolderProvider;
            _categoriesRepository = categoriesRepository;
        }

        protected override async Task<TryResult> InitializeCacheInternalAsync()
        {
            // The cache is cleared first so a reload holds no stale entries. If the repository
            // fails or returns nothing, its result is returned without a payload and the cache
            // stays empty.
            _categories.Clear();

            TryResult<IEnumerable<Category>> result = await _categoriesRepository.GetCategoriesAsync().ConfigureAwait(false);
            if (result.IsFaulted || result.Value.Any() == false)
            {
                return result.ChangePayload();
            }

            // Each loaded item starts as visible and as having filtered items. TryAdd keeps the
            // first item if the repository yields a duplicate id.
            result.Value.ForEach(category =>
            {
                CategoryItem item = category.ToModel();
                item.IsVisible = true;
                item.IsHasFilteredItems = true;
                return _categories.TryAdd(category.Id, item);
            });

            FillCategories(_categories);
            return TryResult.Success;
        }

        /// <summary>
        /// Groups categories by CategoryId and attaches each group to its parent; a parent left
        /// without children gets an empty list. Top-level categories (null CategoryId) and orphans
        /// whose parent id is not in the cache are skipped, so they keep whatever Parent they had.
        /// </summary>
        private static void FillCategories(IDictionary<int, CategoryItem> categories)
        {
            // Only categories that already have children are reset, so a leaf whose Categories is
            // null or empty keeps that value.
            categories.Values.Where(category => category.Categories?.Any() == true)
                .ForEach(category => category.Categories = new System.Collections.ObjectModel.ObservableCollection<CategoryItem>());
            // Example: item 1 has a null CategoryId, and items 2 and 3 have CategoryId 1. Group 1
            // gives items 2 and 3 the Parent item 1 and sets item 1's Categories to [2, 3]. The
            // null group is skipped.
            foreach (IGrouping<int?, CategoryItem> parentToCategories in categories.Values.GroupBy(category => category.CategoryId))
            {
                CategoryItem parentCategory;
                if (parentToCategories.Key == null || categories.TryGetValue(parentToCategories.Key.Value, out parentCategory) == false)
                {
                    continue;
                }

                parentToCategories.ForEach(category => category.Parent = parentCategory);
                // The child list is replaced as a whole rather than appended to, so repeated calls
                // do not duplicate children.
                parentCategory.Categories = new System.Collections.ObjectModel.ObservableCollection<CategoryItem>(parentToCategories);
            }
        }

        /// <summary>
        /// A null list leaves the cache and the repository unchanged. Otherwise the received list
        /// is applied as a diff of deletions, changes and additions. Each repository call is
        /// awaited before the cache is touched, so an exception stops the sync partway.
        /// </summary>
        protected override async Task UpdateCacheInternalAsync(IEnumerable<CategoryDto> categories)
        {
            if (categories == null)
            {
                return;
            }

            // Duplicate ids in the input collapse to their first occurrence; for example, two DTOs
            // with id 5 leave only the first.
            Dictionary<int, CategoryDto> receivedCategories = categories
                .GroupBy(category => category.Id)
                .ToDictionary(group => group.Key, group => group.First());

            // ReSharper disable PossibleMultipleEnumeration

            // Remove categories.
            foreach (int id in _categories.Keys.Except(receivedCategories.Keys))
            {
                // ConcurrentDictionary.Keys returns a snapshot, so removing entries while this
                // loop runs is allowed.
                await _categoriesRepository.DeleteCategoryAsync(id).ConfigureAwait(false);
                _categories.TryRemove(id, out CategoryItem category);
            }

            // Update categories.
            foreach (int id in _categories.Keys.Intersect(receivedCategories.Keys))
            {
                // A changed category is updated on its existing CategoryItem, so references
                // callers already hold stay valid. Only the four compared fields are copied;
                // IsVisible and MainImage keep their values.
                CategoryItem oldCategory = _categories[id];
                CategoryDto newCategory = receivedCategories[id];

                if (Equals(oldCategory, newCategory))
                {
                    continue;
                }

                Category entity = newCategory.ToEntity();
                await _categoriesRepository.UpdateCategoryAsync(entity.Id, entity).ConfigureAwait(false);
                oldCategory.Name = newCategory.Name;
                oldCategory.EnglishName = newCategory.EnglishName;
                oldCategory.CategoryId = newCategory.CategoryId;
                oldCategory.UserIndex = newCategory.UserIndex;
            }

            // Add new categories.
            foreach (int id in receivedCategories.Keys.Except(_categories.Keys))
            {
                // Items added here keep whatever IsVisible and IsHasFilteredItems ToModel gives
                // them; only the initial load sets both to true.
                CategoryDto newCategory = receivedCategories[id];
                await _categoriesRepository.AddCategoryAsync(newCategory.ToEntity()).ConfigureAwait(false);
                _categories.TryAdd(id, newCategory.ToModel());
            }

            // ReSharper restore PossibleMultipleEnumeration

            FillCategories(_categories);
        }

        /// <summary>
        /// Overload resolution picks this method over object.Equals for these argument types. It
        /// compares the same fields the update copies, so an item that differs only in UserIndex
        /// still counts as changed and is written to the repository.
        /// </summary>
        private static bool Equals(CategoryItem oldCategory, CategoryDto newCategory)
        {
            return oldCategory.Id == newCategory.Id &&
                   oldCategory.Name.IsEquals(newCategory.Name) &&
                   oldCategory.EnglishName.IsEquals(newCategory.EnglishName) &&
                   oldCategory.CategoryId == newCategory.CategoryId &&
                   oldCategory.UserIndex == newCategory.UserIndex;
        }

        public Task<TryResult<ICollection<CategoryItem>>> GetItemsAsync()
        {
            // Returns only top-level categories, those with a null CategoryId; nested ones are
            // reached through Categories.
            return WaitReadyAndGetValueAsync(() => _categories.Values
                .Where(category => category.CategoryId == null)
                .ToArray<CategoryItem>()
                .ToTryResult<ICollection<CategoryItem>>());
        }

        public Task<TryResult<ICollection<CategoryItem>>> GetAllItemsAsync()
        {
            // ConcurrentDictionary.Values returns a read-only snapshot that implements
            // ICollection, so the cast succeeds, but callers cannot add to it.
            return WaitReadyAndGetValueAsync(() => _categories.Values as ICollection<CategoryItem>);
        }

        public Task<TryResult<CategoryItem>> GetItemByIdAsync(int id)
        {
            // A missing id yields a failed result carrying KeyNotFoundException instead of
            // throwing.
            return WaitReadyAndGetValueAsync(() => _categories.TryGetValue(id, out CategoryItem category)
                ? category.ToTryResult()
                : new KeyNotFoundException($"Not found item {id}").ToFailedTryResult<CategoryItem>());
        }

        public Task<TryResult<ICollection<CategoryItem>>> GetItemsByIdsAsync(IEnumerable<int> ids)
        {
            // Ids are read only after the cache is ready. Unknown ids are dropped, the results
            // follow the order of ids, and a repeated id yields the same item twice.
            return WaitReadyAndGetValueAsync<ICollection<CategoryItem>>(() => ids
                .Select(id => _categories.TryGetValue(id, out CategoryItem category) ? category : null)
                .Where(category => category != null)
                .ToArray<CategoryItem>()
                .ToTryResult<ICollection<CategoryItem>>());
        }

        /// <summary>
        /// SmallImage is cleared before the download starts. This method and
        /// StartDownloadCategoryImage build the same key, so both go through the same
        /// SingleExecuteHelper entry for a category.
        /// </summary>
        public Task<TryResult> DownloadCategoryImageAsync(CategoryItem category, string token = null)
        {
            ClearCategoryImageIfEmpty(category);
            return SingleExecuteHelper.ExecuteOrWaitAsync(
                $"{category.Id}.{ImageSize.Small.ToStringAsInt()}",
                async () => await DownloadCategoryImageInternalAsync(category, token).ConfigureAwait(false));
        }

        /// <summary>
        /// Returns without awaiting. The outcome of the download reaches the caller only through
        /// actionAfterDownload.
        /// </summary>
        public void StartDownloadCategoryImage(CategoryItem category, string token = null, Func<TryResult, Task> actionAfterDownload = null)
        {
            ClearCategoryImageIfEmpty(category);
            SingleExecuteHelper.ExecuteOrSkip(
                $"{category.Id}.{ImageSize.Small.ToStringAsInt()}",
                async () => await DownloadCategoryImageInternalAsync(category, token).ConfigureAwait(false),
                actionAfterDownload);
        }

        private async Task<TryResult> DownloadCategoryImageInternalAsync(CategoryItem category, string token)
        {
            // A cache folder failure is reported as a CacheException; the original exception is
            // not passed on.
            TryResult<string> cacheFolderResult = await _cacheFolderProvider.GetFolderAsync().ConfigureAwait(false);
            if (cacheFolderResult.IsFaulted)
            {
                return new CacheException("Cache is not initialized").ToFailedTryResult();
            }

            // For category 42 the directory is {cache}/Cache/42/Images, and the image is saved as
            // 170 plus the extension chosen after download.
            string filePathWithoutExtension = _pathProvider.Combine(
                cacheFolderResult.Value,
                "Cache",
                category.Id.ToString(),
                "Images");

            _directoryProvider.CreateDirectoryIfMissing(filePathWithoutExtension);
            filePathWithoutExtension = _pathProvider.Combine(filePathWithoutExtension, 170.ToString());

            TryResult<string> imageFileResult = await DownloadCategoryImageAsync(
                    filePathWithoutExtension: filePathWithoutExtension,
                    downloadImageAsync: filename => DownloadCategoryImageAsync(category.Id, filename, token))
                .ConfigureAwait(false);

            // On failure SmallImage becomes an empty string rather than the null left by clearing.
            string imagePath = imageFileResult.IsFaulted == false ? imageFileResult.Value : string.Empty;
            SetCategoryImage(category, imagePath);

            return imageFileResult.ChangePayload();
        }

        /// <summary>
        /// MainImage is created when it is absent, so a path can always be recorded.
        /// </summary>
        private static void SetCategoryImage(CategoryItem category, string imagePath)
        {
            if (category.MainImage == null)
            {
                category.MainImage = new ItemImage();
            }

            category.MainImage.SmallImage = imagePath;
        }

        /// <summary>
        /// SmallImage is cleared whenever MainImage exists; a missing MainImage is left null rather
        /// than created.
        /// </summary>
        private static void ClearCategoryImageIfEmpty(CategoryItem category)
        {
            if (category.MainImage == null)
            {
                return;
            }

            category.MainImage.SmallImage = null;
        }

        /// <summary>
        /// A file that exists on disk but fails validation does not end the call; it falls through
        /// to a fresh download. Exceptions thrown by the delegate are logged and returned as a
        /// failed result.
        /// </summary>
        private async Task<TryResult<string>> DownloadCategoryImageAsync(Func<string, Task<TryResult<string>>> downloadImageAsync, string filePathWithoutExtension)
        {
            // Not download image if it already exists in file system.
            string filePath = ImageHelper.GetImageFilePath(_directoryProvider, _pathProvider, filePathWithoutExtension);
            if (filePath.IsSignificant())
            {
                if (await CheckImageFileAsync(filePath).ConfigureAwait(false))
                {
                    return filePath;
                }
            }

            // Download image into file system.
            try
            {
                TryResult<string> downloadImageResult = await downloadImageAsync(filePathWithoutExtension).ConfigureAwait(false);
                if (downloadImageResult.IsFaulted)
                {
                    return downloadImageResult.ChangePayload();
                }

                filePath = downloadImageResult.Value;
            }
            catch (Exception exception)
            {
                LogWithTrack(exception);
                return exception.ToFailedTryResult();
            }

            return filePath;
        }

        /// <summary>
        /// A validator fault is treated the same as content that is not an image.
        /// </summary>
        private async Task<bool> CheckImageFileAsync(string file)
        {
            if (_fileProvider.Exists(file) == false)
            {
                return false;
            }

            TryResult<bool> checkResult = await _imageValidator.CheckContentForImageAsync(file).ConfigureAwait(false);
            return !checkResult.IsFaulted && checkResult.Value;
        }

        /// <summary>
        /// Connects the image API to the shared helper, which supplies a temp file name on each
        /// attempt.
        /// </summary>
        private Task<TryResult<string>> DownloadCategoryImageAsync(int categoryId, string filePathWithoutExtension, string token)
        {
            return DownloadImageHelper.DownloadImageAsync(
                _fileProvider,
                _pathProvider,
                _imageValidator,
                tempFileName => _imageApi.TryDownloadCategoryImageAsync(categoryId, tempFileName, token),
                filePathWithoutExtension);
        }
    }
}
