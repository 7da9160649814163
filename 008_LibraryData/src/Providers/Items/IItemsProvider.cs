/*
 * Declares the item provider contract over ItemDto, covering cache updates, item queries, image
 * downloads and local file cleanup for each item. Queries return ModelItem values for all items,
 * for one or several int category ids, or for one or more string ids. Each image download comes in
 * two forms: an awaited Task that returns a TryResult, and a void Start method that can hand that
 * TryResult to an optional callback.
 */
using Library.Domain.DTO;
using Library.Domain.Enums;
using Library.Domain.Models;
using Library.Infrastructure;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Library.Data.Providers.Items
{
    public interface IItemsProvider : IBaseProvider<ItemDto>
    {
        event EventHandler<string> ClearImagePath;

        Task<TryResult> DeletePartialCacheAsync(string id);

        Task<TryResult> UpdatePartialCacheAsync(IEnumerable<ItemDto> items);

        Task<TryResult> UpdatePartialCacheAsync(IEnumerable<PersonalItemDto> items);

        /// <summary>
        /// Kept apart from UpdatePartialCacheAsync, which has overloads for both ItemDto and
        /// PersonalItemDto sequences.
        /// </summary>
        Task<TryResult> UpdatePersonalCacheAsync(IEnumerable<PersonalItemDto> items);


        Task<TryResult<ICollection<ModelItem>>> GetItemsAsync();

        Task<TryResult<ICollection<ModelItem>>> GetItemsAsync(int categoryId);

        Task<TryResult<ICollection<ModelItem>>> GetItemsAsync(IEnumerable<int> categoryIds);

        Task<TryResult<ModelItem>> GetItemByIdAsync(string id);

        Task<TryResult<ICollection<ModelItem>>> GetItemsByIdsAsync(IEnumerable<string> ids);


        Task<TryResult> DownloadItemImageAsync(ModelItem item, ImageSize imageSize, string token = null);

        /// <summary>
        /// Being void, it gives the caller nothing to await, so the outcome can only be seen
        /// through actionAfterDownload, which may be left null.
        /// </summary>
        void StartDownloadItemImage(ModelItem item, ImageSize imageSize, string token = null, Func<TryResult, Task> actionAfterDownload = null);

        Task<TryResult> DownloadItemAdditionalImageAsync(ModelItem item, ItemImage image, ImageSize imageSize, string token = null);

        /// <summary>
        /// Same pattern as StartDownloadItemImage, for one extra ItemImage of the item.
        /// </summary>
        void StartDownloadItemAdditionalImage(ModelItem item, ItemImage image, ImageSize imageSize, string token = null, Func<TryResult, Task> actionAfterDownload = null);


        Task<TryResult> UpdateItemAsync(ModelItem item);

        Task<TryResult> ClearItemCacheAsync(ModelItem item);

        Task<TryResult> ClearItemImagesAsync(ModelItem item);

        /// <summary>
        /// Takes a string id rather than a ModelItem, unlike the other cleanup calls.
        /// </summary>
        Task<TryResult> ClearItemUnknownModelFilesAsync(string id);

        Task<TryResult> CheckItemLocalFilesAsync(ModelItem item, bool notSetCachedState = false);
    }
}
