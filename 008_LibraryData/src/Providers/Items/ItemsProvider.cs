/*
 * Keeps an in-memory dictionary of item models keyed by id, mirrors it in an items repository, and
 * reconciles it with item lists received as DTOs. Initialization loads repository entities and
 * attaches a category and a vendor from their providers, falling back to shared placeholder
 * objects when a lookup fails. Updates match received DTOs against models with the same personal
 * flag, change matching models in place, write changed entities, optionally delete models that
 * were not received, then add new ones. Separate paths download main and additional images into a
 * per-item Images folder under the cache folder, reuse files already on disk, and record the
 * resulting paths on the models. Other methods delete an item's cached files and images and keep
 * the model's cached state in line with what is on disk.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Library.Api.Images;
using Library.Analytics.Logger;
using Library.Common;
using Library.Domain.DTO;
using Library.Domain.Entities;
using Library.Domain.Enums;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Data.CacheFolderProvider;
using Library.Data.Exceptions;
using Library.Data.Extensions;
using Library.Data.ImageValidator;
using Library.Data.Helpers;
using Library.Data.Providers.Categories;
using Library.Data.Providers.ItemPath;
using Library.Data.Providers.Vendors;
using Library.Data.Repository.Items;
using Library.Services.Extensions;
using Library.Services.Helpers;
using Nito.AsyncEx;

namespace Library.Data.Providers.Items
{
	/// <summary>
	/// Overrides the base provider's cache initialization and update hooks; _modelItems is the only
	/// cache state this class keeps between calls.
	/// </summary>
	public class ItemsProvider : BaseProvider<ItemDto>, IItemsProvider
	{
		/// <summary>
		/// Raised by ClearItemImagesAsync once for each non-empty image path, before that path is
		/// set to null on the model.
		/// </summary>
		public event EventHandler<string> ClearImagePath; 
		
		/// <summary>
		/// Holds personal and non-personal items together, told apart by ModelItem.IsPersonal;
		/// every update pass filters on that flag, so syncing one kind never deletes or rewrites
		/// the other.
		/// </summary>
		private readonly ConcurrentDictionary<string, ModelItem> _modelItems = new();
		/// <summary>
		/// Shared fallback returned by GetVendorAsync when the vendors provider fails; every item
		/// with an unresolved vendor points to this one instance with Id -100.
		/// </summary>
		private readonly VendorItem _unknownVendorItem = new VendorItem { Id = -100, Name = "Неизвестный производитель", EnglishName = "Unknown vendor" };
		/// <summary>
		/// Shared fallback returned by GetCategoryAsync when the categories provider fails, with Id
		/// -100 like the vendor placeholder.
		/// </summary>
		private readonly CategoryItem _unknownCategoryItem = new CategoryItem { Id = -100, Name = "Неизвестная категория", EnglishName = "Unknown category" };
		
		private readonly IImageApi _imageApi;
		private readonly IFileProvider _fileProvider;
		private readonly IPathProvider _pathProvider;
		private readonly IImageValidator _imageValidator;
		private readonly IItemsRepository _itemsRepository;
		private readonly IVendorsProvider _vendorsProvider;
		private readonly IItemPathProvider _itemPathProvider;
		private readonly IDirectoryProvider _directoryProvider;
		private readonly ICategoriesProvider _categoriesProvider;
		private readonly ICacheFolderProvider _cacheFolderProvider;

		public ItemsProvider(
			ILogger logger,
			IImageApi imageApi,
			IFileProvider fileProvider,
			IPathProvider pathProvider,
			IImageValidator imageValidator,
			IItemsRepository itemsRepository,
			IVendorsProvider vendorsProvider,
			IItemPathProvider itemPathProvider,
			IDirectoryProvider directoryProvider,
			ICategoriesProvider categoriesProvider,
			ICacheFolderProvider cacheFolderProvider) : base(logger)
		{
			_imageApi = imageApi;
			_fileProvider = fileProvider;
			_pathProvider = pathProvider;
			_imageValidator = imageValidator;
			_itemsRepository = itemsRepository;
			_vendorsProvider = vendorsProvider;
			_itemPathProvider = itemPathProvider;
			_directoryProvider = directoryProvider;
			_categoriesProvider = categoriesProvider;
			_cacheFolderProvider = cacheFolderProvider;
		}
		
		protected override async Task<TryResult> InitializeCacheInternalAsync()
		{
			// Cleared first so a repeated initialization does not keep models whose entities are
			// gone from the repository.
			_modelItems.Clear();

			var itemsResult = await _itemsRepository.GetItemsAsync().ConfigureAwait(false);
			// On a repository fault, or on an empty list, the method returns here with the
			// repository result passed through ChangePayload, and the dictionary stays empty.
			if (itemsResult.IsFaulted || itemsResult.Value.Any() == false)
				return itemsResult.ChangePayload();

			foreach (var item in itemsResult.Value)
			{
				var category = await GetCategoryAsync(item.CategoryId).ConfigureAwait(false);
				var vendor = await GetVendorAsync(item.VendorId).ConfigureAwait(false);
				
				var model = item.ToModel(category, vendor);
				// Each loaded model starts with PreviousVersion equal to the Version read from
				// storage.
				model.PreviousVersion = model.Version;
				// TryAdd keeps the first entity for an id if the repository returns the same id
				// twice.
				_modelItems.TryAdd(model.Id, model);
			}

			return TryResult.Success;
		}

		private async Task<CategoryItem> GetCategoryAsync(int categoryId)
		{
			var categoryResult = await _categoriesProvider.GetItemByIdAsync(categoryId).ConfigureAwait(false);
			// A failed lookup does not fail the caller; the item is attached to the placeholder
			// category instead.
			return categoryResult.IsFaulted ? _unknownCategoryItem : categoryResult.Value;
		}
		
		private async Task<VendorItem> GetVendorAsync(int vendorId)
		{
			var vendorResult = await _vendorsProvider.GetItemByIdAsync(vendorId).ConfigureAwait(false);
			return vendorResult.IsFaulted ? _unknownVendorItem : vendorResult.Value;
		}
		
		public Task<TryResult> DeletePartialCacheAsync(string id)
		{
			// The repository row is deleted before the dictionary entry, so the entry is only
			// removed once the repository call has completed.
			return ExecuteWithUpdateLockAsync(async () =>
			{
				await _itemsRepository.DeleteItemAsync(id).ConfigureAwait(false);
				_modelItems.TryRemove(id, out _);
				return TryResult.Success;
			});
		}

		public Task<TryResult> UpdatePartialCacheAsync(IEnumerable<ItemDto> items)
		{
			// Partial update of the non-personal set: changed and new items are applied, and items
			// absent from the list are kept.
			return ExecuteWithUpdateLockAsync(() => UpdateCacheInternalAsync(items, removeMissingItems: false, isPersonalItems: false));
		}
		
		public Task<TryResult> UpdatePartialCacheAsync(IEnumerable<PersonalItemDto> items)
		{
			// The Select is lazy, so each personal DTO is converted only when
			// UpdateCacheInternalAsync enumerates the list.
			return ExecuteWithUpdateLockAsync(() => 
				UpdateCacheInternalAsync(
					items.Select(item => item.ConvertToItemDto()), 
					removeMissingItems: false, 
					isPersonalItems: true));
		}

		public Task<TryResult> UpdatePersonalCacheAsync(IEnumerable<PersonalItemDto> items)
		{
			// Full sync of the personal set: personal items missing from the list are deleted,
			// while non-personal items are not touched.
			return ExecuteWithUpdateLockAsync(() => 
				UpdateCacheInternalAsync(
					items.Select(item => item.ConvertToItemDto()), 
					removeMissingItems: true, 
					isPersonalItems: true));
		}
		
		protected override Task UpdateCacheInternalAsync(IEnumerable<ItemDto> items)
		{
			// Base hook that runs a full sync of the non-personal set, deleting non-personal items
			// that are not in the list.
			return UpdateCacheInternalAsync(items, removeMissingItems: true, isPersonalItems: false);
		}

		private async Task UpdateCacheInternalAsync(IEnumerable<ItemDto> items, bool removeMissingItems, bool isPersonalItems)
		{
			// A null list is a no-op, whereas an empty list with removeMissingItems set deletes
			// every item of that kind.
			if (items == null)
				return;

			// Grouping by Id keeps only the first DTO for each id, e.g. two DTOs with id "a" leave
			// just the first; PrepareItem changes that DTO in place before any comparison.
			var receivedItems = items.GroupBy(item => item.Id).ToDictionary(group => group.Key, group => PrepareItem(group.First()));
			var itemsForUpdate = new List<Item>();

			// Only models of the same kind are candidates for change; models are updated in place
			// rather than replaced, so callers holding a model see the new values.
			var oldModels = _modelItems.Values.Where(item => item.IsPersonal == isPersonalItems);
			foreach (var oldItem in oldModels)
			{
				if (receivedItems.TryGetValue(oldItem.Id, out var item) == false)
					continue;

				var isItemUpdated = false;
				// Covers scalar fields and custom props only; materials and additional images are
				// checked separately below, so an item can be written because of those alone.
				if (Equals(oldItem, item) == false)
				{
					isItemUpdated = true;

					oldItem.Name = item.Name;
					oldItem.EnglishName = item.EnglishName;
					oldItem.IsPersonal = isPersonalItems;
					oldItem.Url = item.Url;
					// The vendor and category are fetched again only when their ids changed, which
					// avoids a provider call for every other edit.
					if (oldItem.Vendor.Id != item.VendorId)
						oldItem.Vendor = await GetVendorAsync(item.VendorId).ConfigureAwait(false);
					oldItem.Type = item.ItemType;
					oldItem.ItemForm = item.ItemForm;
					oldItem.ItemRender = item.ItemRender;
					oldItem.ItemMapping = item.ItemMapping;
					if (oldItem.Category?.Id != item.CategoryId)
						oldItem.Category = await GetCategoryAsync(item.CategoryId).ConfigureAwait(false);
					oldItem.Description = item.Description;
					oldItem.ActiveStatus = item.ActiveStatus;
					oldItem.AccessStatus = item.AccessStatus;
					oldItem.IsOwned = item.IsOwned;
					oldItem.CanBeShared = item.CanBeShared;
					oldItem.CreatedAt = item.CreatedAt;
					oldItem.CreatedBy = item.CreatedBy;
					oldItem.Price = item.Price;
					oldItem.Version = item.Version;
					oldItem.Hash = item.Hash;
					oldItem.Size = item.Size;
					oldItem.Dimensions = item.Dimensions;
					oldItem.Grade = item.Grade;
					oldItem.TrianglesNumber = item.TrianglesNumber;
					oldItem.RetailArticle = item.RetailArticle;
					oldItem.IsAllowPurchaseBySubscription = item.IsAllowPurchaseBySubscription;
					oldItem.Touches = item.Touches;
					// CustomProps is created when missing so the field copies below have a target.
					oldItem.CustomProps ??= new ItemCustomProps();
					oldItem.CustomProps.IsImagesInProcessing = item.CustomProps.IsImagesInProcessing;
					oldItem.CustomProps.DraftCreatedByUserId = item.CustomProps.DraftCreatedByUserId;
					oldItem.CustomProps.ExternalItemId = item.CustomProps.ExternalItemId;
					oldItem.CustomProps.ExternalItemLink = item.CustomProps.ExternalItemLink;
					oldItem.CustomProps.ExternalAuthorLink = item.CustomProps.ExternalAuthorLink;
					oldItem.CustomProps.SuggestedVendorName = item.CustomProps.SuggestedVendorName;
					oldItem.CustomProps.SuggestedVendorUrl = item.CustomProps.SuggestedVendorUrl;
					oldItem.CustomProps.SuggestedCategoryName = item.CustomProps.SuggestedCategoryName;
					oldItem.CustomProps.RejectedDescription = item.CustomProps.RejectedDescription;
					oldItem.CustomProps.MaxVersion = item.CustomProps.MaxVersion;
					oldItem.CustomProps.TextureImageDepth = item.CustomProps.TextureImageDepth;
					oldItem.CustomProps.TextureImageWidth = item.CustomProps.TextureImageWidth;
					oldItem.CustomProps.TextureImageHeight = item.CustomProps.TextureImageHeight;
					oldItem.CustomProps.TextureType = item.CustomProps.TextureType;
					// Texture files are copied into new model objects; a null list on the DTO
					// leaves the model's list null.
					oldItem.CustomProps.TextureFiles = item.CustomProps.TextureFiles?.Select(file => new ItemCustomPropsTextureFile
					{
						Sort = file.Sort,
						FileName = file.FileName,
						ImageDepth = file.ImageDepth,
						TextureType = file.TextureType
					}).ToArray();
				}

				if (NeedUpdateItemMaterials(oldItem.ItemMaterials, item.ItemMaterials))
				{
					isItemUpdated = true;
					// The model gets a new collection built from the DTO's materials rather than
					// the DTO's own collection.
					oldItem.ItemMaterials = new(item.ItemMaterials);
				}

				if (NeedUpdateAdditionalImages(oldItem.AdditionalImages, item.AdditionalImages))
				{
					isItemUpdated = true;
					// Images are ordered by Sort, and existing ItemImage objects are reused by Id
					// so their downloaded paths survive. Index is the 1-based position after
					// sorting: Id 5 with Sort 2 and Id 7 with Sort 1 give Id 7 Index 1 and Id 5
					// Index 2. The lookup reads the previous collection because the new one is
					// built completely before it is assigned.
					oldItem.AdditionalImages = new(item.AdditionalImages
						.EmptyIfNull().OrderBy(newImage => newImage.Sort)
						.Select((newImage, index) =>
						{
							var oldImage = oldItem.AdditionalImages.FirstOrDefault(image => image.Id == newImage.Id) ?? new ItemImage { Id = newImage.Id };
							oldImage.Sort = newImage.Sort;
							oldImage.Index = index + 1;
							return oldImage;
						}));
				}

				// The stored entity is built from the received DTO, not from the updated model, and
				// keeps a cached item's state.
				if (isItemUpdated)
				{
					var entity = item.ToEntity(isPersonalItems);
					// An item's Cached state survives the rewrite because the entity is built from
					// the DTO.
					if (oldItem.State == ItemState.Cached) entity.State = (int)ItemState.Cached;
					itemsForUpdate.Add(entity);
				}
			}

			if (itemsForUpdate.Any())
				await _itemsRepository.UpdateItemsAsync(itemsForUpdate).ConfigureAwait(false);

			if (removeMissingItems)
			{
				var oldItems = _modelItems.Values.Where(item => item.IsPersonal == isPersonalItems);
				// Ids cached for this kind but not received, e.g. cache {a, b, c} and received {a,
				// c} give {b}; ToArray fixes the list before entries are removed in the loop.
				var deletedIds = oldItems.Select(item => item.Id).Except(receivedItems.Keys).ToArray();
				if (deletedIds.Any())
				{
					// Each deleted item has its repository row removed first, then its
					// non-whitelisted files under the cache folder, then its dictionary entry.
					await _itemsRepository.DeleteItemsAsync(deletedIds).ConfigureAwait(false);
					foreach (var id in deletedIds)
					{
						await ClearItemUnknownModelFilesAsync(id).ConfigureAwait(false);
						_modelItems.TryRemove(id, out _);
					}
				}
			}
			
			// Сохранение новых данных
			var itemsForAdd = new List<Item>();

			// Recomputed after the deletions; received ids that no model of this kind has are
			// treated as new.
			var currentItems = _modelItems.Values.Where(item => item.IsPersonal == isPersonalItems);
			var insertedIds = receivedItems.Keys.Except(currentItems.Select(item => item.Id));
			// New models are built from the entity rather than the DTO, and they are put into the
			// dictionary before the repository insert below runs.
			foreach (var entity in insertedIds.Select(id => receivedItems[id].ToEntity(isPersonalItems)))
			{
				itemsForAdd.Add(entity);

				var category = await GetCategoryAsync(entity.CategoryId).ConfigureAwait(false);
				var vendor = await GetVendorAsync(entity.VendorId).ConfigureAwait(false);
				var model = entity.ToModel(category, vendor);
				_modelItems.TryAdd(model.Id, model);
			}

			if (itemsForAdd.Any()) 
			{ 
				// Fewer than ten new entities are added one by one and ten or more in a single
				// bulk call, so 9 gives nine AddItemAsync calls and 10 gives one
				// AddItemsBulkAsync.
				if (itemsForAdd.Count < 10)
				{
					foreach (var item in itemsForAdd)
						await _itemsRepository.AddItemAsync(item).ConfigureAwait(false);
				}
				else
				{
					await _itemsRepository.AddItemsBulkAsync(itemsForAdd).ConfigureAwait(false);
				}
			}
		}
		
		/// <summary>
		/// Returns true only when every compared field matches. Strings use IsEquals, Dimensions
		/// are compared element by element, CreatedAt ignores milliseconds, vendor and category are
		/// compared by id, and CustomProps goes to the overload below.
		/// </summary>
		private static bool Equals(ModelItem oldItem, ItemDto item)
		{
			return oldItem.Id.IsEquals(item.Id)
				&& oldItem.Name.IsEquals(item.Name)
				&& oldItem.EnglishName.IsEquals(item.EnglishName)
				&& oldItem.Url.IsEquals(item.Url)
				&& oldItem.Vendor?.Id == item.VendorId
				&& oldItem.Type == item.ItemType
				&& oldItem.ItemForm == item.ItemForm
				&& oldItem.ItemRender == item.ItemRender
				&& oldItem.ItemMapping == item.ItemMapping
				&& oldItem.Category?.Id == item.CategoryId
				&& oldItem.Description.IsEquals(item.Description)
				&& oldItem.ActiveStatus == item.ActiveStatus
				&& oldItem.AccessStatus == item.AccessStatus
				&& oldItem.IsOwned == item.IsOwned
				&& oldItem.Price == item.Price
				&& oldItem.Version == item.Version
				&& oldItem.Hash.IsEquals(item.Hash)
				&& oldItem.Size == item.Size
				&& oldItem.Grade == item.Grade
				&& oldItem.TrianglesNumber == item.TrianglesNumber
				&& oldItem.RetailArticle == item.RetailArticle
				&& oldItem.IsAllowPurchaseBySubscription == item.IsAllowPurchaseBySubscription
				&& oldItem.Dimensions.SequenceEqual(item.Dimensions)
				&& oldItem.CanBeShared == item.CanBeShared
				&& oldItem.CreatedAt.EqualsWithoutMillisecond(item.CreatedAt)
				&& oldItem.CreatedBy.IsEquals(item.CreatedBy)
				&& oldItem.Touches == item.Touches
				&& Equals(oldItem.CustomProps, item.CustomProps);
		}
		
		/// <summary>
		/// Texture files are compared by position after a length check. Both lists null gives equal
		/// lengths and an empty range, so true; one null and one empty gives null versus 0, so
		/// false.
		/// </summary>
		private static bool Equals(ItemCustomProps oldCustomProps, ItemCustomPropsDto customProps)
		{
			return oldCustomProps.IsImagesInProcessing == customProps.IsImagesInProcessing
				&& oldCustomProps.DraftCreatedByUserId == customProps.DraftCreatedByUserId
				&& oldCustomProps.ExternalItemId == customProps.ExternalItemId
				&& oldCustomProps.ExternalItemLink == customProps.ExternalItemLink
				&& oldCustomProps.ExternalAuthorLink == customProps.ExternalAuthorLink
				&& oldCustomProps.SuggestedVendorName == customProps.SuggestedVendorName
				&& oldCustomProps.SuggestedVendorUrl == customProps.SuggestedVendorUrl
				&& oldCustomProps.SuggestedCategoryName == customProps.SuggestedCategoryName
				&& oldCustomProps.RejectedDescription == customProps.RejectedDescription
				&& oldCustomProps.MaxVersion == customProps.MaxVersion
				&& oldCustomProps.TextureImageDepth == customProps.TextureImageDepth
				&& oldCustomProps.TextureImageWidth == customProps.TextureImageWidth
				&& oldCustomProps.TextureImageHeight == customProps.TextureImageHeight
				&& oldCustomProps.TextureType == customProps.TextureType
				&& oldCustomProps.TextureFiles?.Length == customProps.TextureFiles?.Length
				&& Enumerable.Range(0, oldCustomProps.TextureFiles?.Length ?? 0)
					.All(i => Equals(oldCustomProps.TextureFiles[i], customProps.TextureFiles[i]));
		}
		
		private static bool Equals(ItemCustomPropsTextureFile oldFile, ItemCustomPropsTextureFileDto file)
		{
			// Compares each field that UpdateCacheInternalAsync copies into a texture file.
			return oldFile.Sort == file.Sort
				&& oldFile.FileName == file.FileName
				&& oldFile.ImageDepth == file.ImageDepth
				&& oldFile.TextureType == file.TextureType;
		}

		private static bool NeedUpdateItemMaterials(ICollection<ItemMaterial> oldItemMaterials, ICollection<ItemMaterial> newItemMaterials)
		{
			// The count check avoids an element walk when the sizes already differ; SequenceEqual
			// then uses ItemMaterial's default equality, and order matters.
			if (oldItemMaterials.Count != newItemMaterials.Count)
				return true;

			return oldItemMaterials.SequenceEqual(newItemMaterials) == false;
		}
		
		private static bool NeedUpdateAdditionalImages(ICollection<ItemImage> oldAdditionalImages, IList<ImageDto> newAdditionalImages)
		{
			if (oldAdditionalImages.Count != newAdditionalImages.Count)
				return true;

			// Compared by position, so the same images in a different order count as a change;
			// both Id and Sort must match at each index.
			return oldAdditionalImages.Select((oldImage, i) => oldImage.Id == newAdditionalImages[i].Id && oldImage.Sort == newAdditionalImages[i].Sort).Any(isEquals => isEquals == false);
		}

		private static ItemDto PrepareItem(ItemDto item)
		{
			// Halves the triangle count and rounds up: 7 gives 4, 8 gives 4, 0 stays 0. This runs
			// once per received DTO, before comparison and storage.
			item.TrianglesNumber = (int) Math.Ceiling(item.TrianglesNumber / 2d);
			// A blank English name falls back to the Name field, so the stored EnglishName is set
			// when Name is.
			if (item.EnglishName.IsNullOrWhiteSpace())
				item.EnglishName = item.Name;

			return item;
		}

		public Task<TryResult<ICollection<ModelItem>>> GetItemsAsync()
		{
			return WaitReadyAndGetValueAsync(() => _modelItems.Values);
		}

		public Task<TryResult<ICollection<ModelItem>>> GetItemsAsync(int categoryId)
		{
			// Items without a category are left out; items on the placeholder category have Id
			// -100 and match only that id.
			return WaitReadyAndGetValueAsync(() => _modelItems.Values.Where(m => m.Category !=null && m.Category.Id == categoryId).ToArray().ToTryResult<ICollection<ModelItem>>());	
		}
		
		public Task<TryResult<ICollection<ModelItem>>> GetItemsAsync(IEnumerable<int> categoryIds)
		{
			return WaitReadyAndGetValueAsync(() =>
			{
				// The set makes each membership test constant time while the values are scanned
				// once.
				var ids = categoryIds.Distinct().ToHashSet();
				return _modelItems.Values.Where(m => m.Category != null && ids.Contains(m.Category.Id)).ToArray().ToTryResult<ICollection<ModelItem>>();
			});	
		}

		public Task<TryResult<ModelItem>> GetItemByIdAsync(string id)
		{
			// A missing id gives a failed result carrying KeyNotFoundException rather than a null
			// model.
			return WaitReadyAndGetValueAsync(() => _modelItems.TryGetValue(id, out var item) ? item : new KeyNotFoundException("Not found item " + id).ToFailedTryResult<ModelItem>());
		}

		public Task<TryResult<ICollection<ModelItem>>> GetItemsByIdsAsync(IEnumerable<string> ids)
		{
			// Unknown ids are skipped, the output follows the input order, and an id given twice
			// appears twice.
			return WaitReadyAndGetValueAsync(() => ids.Select(id => _modelItems.TryGetValue(id, out var item) ? item : null).Where(item => item != null).ToArray().ToTryResult<ICollection<ModelItem>>());
		}
		
		public Task<TryResult> DownloadItemImageAsync(ModelItem item, ImageSize imageSize, string token = null)
		{
			// The key joins item id and numeric size, so main-image requests are grouped per item
			// and size; additional images use a key that also holds the image id, so the two never
			// share a key.
			return SingleExecuteHelper.ExecuteOrWaitAsync(
				item.Id + '.' + imageSize.ToStringAsInt(), 
				async () =>  await DownloadItemImageInternalAsync(item, imageSize, token).ConfigureAwait(false));
		}
		
		public void StartDownloadItemImage(ModelItem item, ImageSize imageSize, string token = null, Func<TryResult, Task> actionAfterDownload = null)
		{
			// Same key as DownloadItemImageAsync, but started through ExecuteOrSkip, with
			// actionAfterDownload passed to the helper.
			SingleExecuteHelper.ExecuteOrSkip(item.Id + '.' + imageSize.ToStringAsInt(), 
				async () =>  await DownloadItemImageInternalAsync(item, imageSize, token).ConfigureAwait(false), 
				actionAfterDownload);
		}
		
		private async Task<TryResult> DownloadItemImageInternalAsync(ModelItem item, ImageSize imageSize, string token)
		{
			// A path that is already set means no download; the file on disk is not checked in
			// this case.
			if (IsNeedDownloadImage(item.MainImage, imageSize) == false) 
				return TryResult.Success;
			
			// An empty path is turned into null so that a failed download below leaves the same
			// null value.
			ClearImageIfEmpty(item.MainImage, imageSize);
			
			var cacheFolderResult = await _cacheFolderProvider.GetFolderAsync().ConfigureAwait(false);
			if (cacheFolderResult.IsFaulted)
				return new CacheException("Cache is not initialized").ToFailedTryResult();

			// Images live in <cache folder>/Cache/<item id>/Images; the folder is created before
			// any file is written.
			var folder = _pathProvider.Combine(cacheFolderResult.Value, "Cache", item.Id, "Images");
			_directoryProvider.CreateDirectoryIfMissing(folder);

			// The file name has no extension yet: "640" for Large and "170" for every other size,
			// and the extension is resolved when the file is found or downloaded.
			var path = _pathProvider.Combine(folder, imageSize == ImageSize.Large ? "640" : "170");
			
			// Personal items use the personal image endpoints and all others use the regular ones;
			// both are called with the item id.
			var downloadResult = item.IsPersonal
				? await DownloadItemImageAsync(
					(filename, size) => DownloadPersonalItemImageAsync(item.Id, size, filename, token), 
					imageSize, 
					path).ConfigureAwait(false)
				: await DownloadItemImageAsync(
					(filename, size) => DownloadItemImageAsync(item.Id, size, filename, token), 
					imageSize, 
					path).ConfigureAwait(false);
			
			// A failed download stores a null path, so the next call sees a missing image and
			// tries again.
			SetItemImage(item, imageSize, imagePath: downloadResult.IsFaulted ? null : downloadResult.Value);

			return downloadResult.ChangePayload();
		}
		
		private static bool IsNeedDownloadImage(ItemImage image, ImageSize imageSize)
		{
			// A null image also counts as needing a download, and every size other than Large
			// checks SmallImage.
			return (imageSize == ImageSize.Large ? image?.Image : image?.SmallImage).IsNullOrEmpty();
		}

		private static void ClearImageIfEmpty(ItemImage image, ImageSize imageSize)
		{
			if (image == null)
				return;

			if (imageSize == ImageSize.Large)
			{
				if (image.Image.IsNullOrEmpty()) image.Image = null;
			}
			else
			{
				if (image.SmallImage.IsNullOrEmpty()) image.SmallImage = null;
			}
		}
		
		private static void SetItemImage(ModelItem item, ImageSize imageSize, string imagePath)
		{
			// A failed download still leaves a MainImage object, holding a null path.
			item.MainImage ??= new ItemImage();
			SetImage(item.MainImage, imageSize, imagePath);
		}
		
		private static void SetImage(ItemImage image, ImageSize imageSize, string imagePath)
		{
			// Only Large and Small are written; any other size leaves both paths unchanged.
			if (imageSize == ImageSize.Large) image.Image = imagePath;
			if (imageSize == ImageSize.Small) image.SmallImage = imagePath;
		}

		public Task<TryResult> DownloadItemAdditionalImageAsync(ModelItem item, ItemImage image, ImageSize imageSize, string token = null)
		{
			// The key adds the image id, so each additional image and size gets its own entry.
			return SingleExecuteHelper.ExecuteOrWaitAsync(
				$"{item.Id}.{image.Id}.{imageSize.ToStringAsInt()}", 
				async () =>  await DownloadItemAdditionalImageInternalAsync(item, image, imageSize, token).ConfigureAwait(false));
		}
		
		public void StartDownloadItemAdditionalImage(ModelItem item, ItemImage image, ImageSize imageSize, string token = null, Func<TryResult, Task> actionAfterDownload = null)
		{
			SingleExecuteHelper.ExecuteOrSkip(
				$"{item.Id}.{image.Id}.{imageSize.ToStringAsInt()}", 
				async () =>  await DownloadItemAdditionalImageInternalAsync(item, image, imageSize, token).ConfigureAwait(false), 
				actionAfterDownload);
		}
		
		private async Task<TryResult> DownloadItemAdditionalImageInternalAsync(ModelItem item, ItemImage image, ImageSize imageSize, string token)
		{
			// Same steps as the main-image path up to the folder, which is also shared with main
			// images.
			if (IsNeedDownloadImage(image, imageSize) == false) 
				return TryResult.Success;
			
			ClearImageIfEmpty(image, imageSize);
			
			var cacheFolderResult = await _cacheFolderProvider.GetFolderAsync().ConfigureAwait(false);
			if (cacheFolderResult.IsFaulted)
				return new CacheException("Cache is not initialized").ToFailedTryResult();

			var folder = _pathProvider.Combine(cacheFolderResult.Value, "Cache", item.Id, "Images");
			_directoryProvider.CreateDirectoryIfMissing(folder);
			
			return await DownloadItemImageInternalAsync(item, folder, image, imageSize, token).ConfigureAwait(false);
		}
		
		private async Task<TryResult> DownloadItemImageInternalAsync(ModelItem item, string path, ItemImage image, ImageSize imageSize, string token)
		{
			// Additional image files are named "<image id>_640" or "<image id>_170", which keeps
			// them apart from the main image files "640" and "170" in the same folder.
			var filePathWithoutExtension = _pathProvider.Combine(path, $"{image.Id}_{(imageSize == ImageSize.Large ? "640" : "170")}");
			
			// Here the API is called by image id rather than item id, again split by the personal
			// flag.
			var downloadResult = item.IsPersonal
				? await DownloadItemImageAsync(
					(filename, size) => DownloadPersonalItemImageByIdAsync(image.Id, size, filename, token), 
					imageSize, 
					filePathWithoutExtension).ConfigureAwait(false)
				: await DownloadItemImageAsync(
					(filename, size) => DownloadItemImageByIdAsync(image.Id, size, filename, token), 
					imageSize, 
					filePathWithoutExtension).ConfigureAwait(false);
			
			SetImage(image, imageSize, imagePath: downloadResult.IsFaulted ? null : downloadResult.Value);

			return downloadResult.ChangePayload();
		}
		
		/// <summary>
		///		Загрузка изображения для объекта
		/// </summary>
		/// <returns>
		///		Путь к найденному изображению
		/// </returns>
		private async Task<TryResult<string>> DownloadItemImageAsync(
			Func<string, ImageSize, Task<TryResult<string>>> downloadImageAsync, 
			ImageSize imageSize,
			string filePathWithoutExtension)
		{
			// A file already on disk under the base path is reused only if it exists and the
			// validator accepts its contents as an image; otherwise it is downloaded again.
			string filePath = ImageHelper.GetImageFilePath(_directoryProvider, _pathProvider, filePathWithoutExtension);
			if (filePath.IsSignificant() && await CheckImageFileAsync(filePath).ConfigureAwait(false))
				return filePath;
			
			try
			{
				// The delegate receives the path without extension and returns the final path; an
				// exception from it is logged and returned as a failed result.
				var downloadImageResult = await downloadImageAsync(filePathWithoutExtension, imageSize).ConfigureAwait(false);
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
		
		private async Task<bool> CheckImageFileAsync(string file)
		{
			// A missing file gives false without running the validator, and a validator fault
			// counts as not an image.
			if (_fileProvider.Exists(file) == false) 
				return false;

			var imageValidateResult = await _imageValidator.CheckContentForImageAsync(file).ConfigureAwait(false);
			return imageValidateResult.IsFaulted == false && imageValidateResult.Value;
		}

		private Task<TryResult<string>> DownloadItemImageAsync(
			string itemId, 
			ImageSize size, 
			string filePathWithoutExtension, 
			string token)
		{
			// DownloadImageHelper passes a temporary file name to the image API call; this wrapper
			// and the three below differ only in which API method they call and whether they pass
			// an item id or an image id.
			return DownloadImageHelper.DownloadImageAsync(_fileProvider, _pathProvider, _imageValidator,
				tempFileName => _imageApi.TryDownloadItemImageAsync(itemId, tempFileName, size, token),
				filePathWithoutExtension);
		}
		
		private Task<TryResult<string>> DownloadPersonalItemImageAsync(
			string itemId, 
			ImageSize size, 
			string filePathWithoutExtension, 
			string token)
		{
			return DownloadImageHelper.DownloadImageAsync(_fileProvider, _pathProvider, _imageValidator,
				tempFileName => _imageApi.TryDownloadPersonalItemImageAsync(itemId, tempFileName, size, token),
				filePathWithoutExtension);
		}
		
		private Task<TryResult<string>> DownloadItemImageByIdAsync(
			int id, 
			ImageSize size, 
			string filePathWithoutExtension, 
			string token)
		{
			return DownloadImageHelper.DownloadImageAsync(_fileProvider, _pathProvider, _imageValidator,
				tempFileName => _imageApi.TryDownloadItemImageByIdAsync(id, tempFileName, size, token),
				filePathWithoutExtension);
		}
		
		private Task<TryResult<string>> DownloadPersonalItemImageByIdAsync(
			int id, 
			ImageSize size, 
			string filePathWithoutExtension, 
			string token)
		{
			return DownloadImageHelper.DownloadImageAsync(_fileProvider, _pathProvider, _imageValidator,
				tempFileName => _imageApi.TryDownloadPersonalItemImageByIdAsync(id, tempFileName, size, token),
				filePathWithoutExtension);
		}

		public Task<TryResult> UpdateItemAsync(ModelItem item)
		{
			return WaitReadyAndGetValueAsync(async () =>
			{
				// Only the exact instance held in the dictionary can be saved, as judged by the !=
				// operator; a model for an unknown id fails with KeyNotFoundException.
				var id = item.Id;
				if (_modelItems.TryGetValue(id, out var cacheItem) == false)
					return new KeyNotFoundException("Not found item " + id).ToFailedTryResult();

				if (item != cacheItem)
					return new InvalidOperationException("This item " + id + " not belong to current set").ToFailedTryResult();
				
				// The entity is built from the cached instance, which is the same object as the
				// argument once the checks above pass.
				await _itemsRepository.UpdateItemAsync(cacheItem.Id, cacheItem.ToEntity()).ConfigureAwait(false);
				return TryResult.Success;
			});
		}

		/// <summary>
		///		Удалить закачанный кэш объекта
		/// </summary>
		public Task<TryResult> ClearItemCacheAsync(ModelItem item)
		{
			return WaitReadyAndGetValueAsync(async () =>
			{
				// The version is reset before the path lookup, so it is reset even when the lookup
				// fails.
				item.ActualMaxVersion = null;
				var filesPathResult = await _itemPathProvider.GetFilesPathAsync(item).ConfigureAwait(false);
				if (filesPathResult.IsFaulted)
					return filesPathResult.ChangePayload();

				// Everything under the item's files path is deleted recursively before the state
				// is set to NotCached and written through UpdateItemAsync.
				_directoryProvider.Delete(filesPathResult.Value, recursive:true);

				item.State = ItemState.NotCached;

				return await UpdateItemAsync(item).ConfigureAwait(false);
			});
		}

		public async Task<TryResult> ClearItemImagesAsync(ModelItem item)
		{
			// Unlike most members, this method does not wait for the cache; it needs only the
			// cache folder.
			var cacheFolderResult = await _cacheFolderProvider.GetFolderAsync().ConfigureAwait(false);
			if (cacheFolderResult.IsFaulted)
				return new CacheException("Cache is not initialized").ToFailedTryResult();
			
			var folder = _pathProvider.Combine(cacheFolderResult.Value, "Cache", item.Id, "Images");
			// The whole Images folder is deleted first, then the in-memory paths are cleared to
			// match.
			_directoryProvider.Delete(folder, recursive:true);
			
			// The main image is prepended so it is handled with the additional images, and null
			// entries, such as a missing main image, are skipped.
			foreach (var image in item.AdditionalImages.Prepend(item.MainImage))
			{
				if (image == null)
					continue;

				if (image.Image.IsSignificant())
				{
					ClearImagePath?.Invoke(this, image.Image);
					image.Image = null;
				}
				
				if (image.SmallImage.IsSignificant())
				{
					ClearImagePath?.Invoke(this, image.SmallImage);
					image.SmallImage = null;
				}
			}
			
			return TryResult.Success;
		}

		public async Task<TryResult> ClearItemUnknownModelFilesAsync(string itemId)
		{
			// Called for each deleted id during a full sync; the item folder is <cache
			// folder>/Cache/<item id>.
			var cacheFolderResult = await _cacheFolderProvider.GetFolderAsync().ConfigureAwait(false);
			if (cacheFolderResult.IsFaulted)
				return new CacheException("Cache is not initialized").ToFailedTryResult();
			
			var itemFolder = _pathProvider.Combine(cacheFolderResult.Value, "Cache", itemId);

			var directoryFound = _directoryProvider.TryFindFolder(itemFolder, out var directory);
			// A missing folder counts as success because there is nothing to delete.
			if (directoryFound == false)
				return TryResult.Success;

			// Names built as "file" followed by each whitelisted extension.
			var filesName = ItemTokens.WithoutModelExtensionsWhiteList.Select(extension => "file" + extension).ToArray();

			foreach (var file in _directoryProvider.FindFiles(directory, recursive: true))
			{
				// A file is deleted only when its name matches none of those names and its
				// extension is not on the whitelist.
				if (file.IsSignificant() && 
					filesName.Any(file.IsEqualsIgnoreCase) == false &&
					IsNotWhiteListedFile(file))
				{
					_fileProvider.Delete(file);
				}
			}
			
			return TryResult.Success;
		}

		public async Task<TryResult> CheckItemLocalFilesAsync(ModelItem item, bool notSetCachedState = false)
		{
			try
			{
				var filePathResult = await _itemPathProvider.GetRelativeFilePathAsync(item).ConfigureAwait(false);
			
				var filesIsExists = filePathResult.IsFaulted == false;
				// Two cases change the state. Files are missing while the state is Cached, which
				// gives NotCached, or files exist while the state is NotCached and
				// notSetCachedState is false, which gives Cached. Every other combination leaves
				// the item as it is.
				var setNotCachedState = (filesIsExists == false && item.State == ItemState.Cached)|| 
				                        (filesIsExists && item.State == ItemState.NotCached && notSetCachedState == false);
				
				if (setNotCachedState)
				{
					item.State = filesIsExists ? ItemState.Cached : ItemState.NotCached;
					// The new state is persisted through UpdateItemAsync, so it applies only to
					// the cached instance.
					await UpdateItemAsync(item).ConfigureAwait(false);
				}
			
				return TryResult.Success;
			}
			catch (Exception exception)
			{
				LogWithTrack(exception);
				return exception.ToFailedTryResult();
			}
		}

		/// <summary>
		///		Проверяет, является ли файл моделью, для которой режим "без модели" недопустим
		/// </summary>
		/// <param name="filePath"> Файл </param>
		/// <returns>
		/// <c>true</c> нельзя игнорировать, иначе <c>false</c>
		/// </returns>
		private bool IsNotWhiteListedFile(string filePath)
		{
			// The extension comparison ignores case, and the result is true when no whitelisted
			// extension matches.
			return !ItemTokens.WithoutModelExtensionsWhiteList.Any(extension => _pathProvider.GetExtension(filePath).IsEqualsIgnoreCase(extension));
		}
	}
}
