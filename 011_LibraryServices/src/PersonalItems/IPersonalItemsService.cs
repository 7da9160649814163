namespace Library.Services.PersonalItems
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Domain.DTO;
    using Domain.Models;
    using Infrastructure;
    using Library.Services.PersonalItems.Data;

    /// <summary>
    ///     Personal items service.
    /// </summary>
    public interface IPersonalItemsService
    {
        #region methods

        /// <summary>
        ///     Get personal items async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<PersonalItemDto>>> GetAsync(
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get personal item with specified id async.
        /// </summary>
        /// <param name="id">Item's id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<PersonalItemDto>> GetItemAsync(
            string id,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get link to model of item with specified id async.
        /// </summary>
        /// <param name="id">Item's id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<PersonalItemModelDto>> GetItemLinkAsync(
            string id,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Check is there item with similar <paramref name="name" /> and <paramref name="categoryId" />.
        /// </summary>
        /// <param name="name">Name of searching item.</param>
        /// <param name="categoryId">Id of searching category.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>If item is found.</returns>
        Task<TryResult<PersonalItemExistDto>> IsItemExistAsync(
            string name,
            int categoryId,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Upload item.
        /// </summary>
        /// <param name="item">Item to upload.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="progress">Progress action.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Upload result.</returns>
        Task<TryResult<PersonalItemDto>> UploadItemAsync(
            PersonalUploaderModelItem item,
            string token = default,
            Action<PersonalUploadItemProgress> progress = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Delete item.
        /// </summary>
        /// <param name="itemId">Item id to delete.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Deletion result.</returns>
        Task<TryResult> DeleteItemAsync(
            string itemId,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Add share link to item.
        /// </summary>
        /// <param name="itemId">Item id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<TryResult<PersonalItemDto>> AddShareAsync(
            string itemId,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Delete share link for item.
        /// </summary>
        /// <param name="itemId">Item id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<TryResult<PersonalItemDto>> DeleteShareAsync(
            string itemId,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Add copy to item.
        /// </summary>
        /// <param name="itemId">Item id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<TryResult<PersonalItemDto>> AddCopyAsync(
            string itemId,
            string token = default,
            CancellationToken cancellationToken = default);

        #endregion
    }
}
