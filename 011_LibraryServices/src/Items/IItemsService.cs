namespace Library.Services.Items
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Domain.DTO;
    using Domain.Enums;
    using Domain.Models;
    using Infrastructure;
    using Library.Services.Items.Data;

    /// <summary>
    ///     Items service.
    /// </summary>
    public interface IItemsService
    {
        #region methods

        /// <summary>
        ///     Get items info async.
        /// </summary>
        /// <param name="categoryId">Category's id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<InfoDto>> GetInfoAsync(
            string token = default,
            int? categoryId = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get items async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="categoryId">Category's id.</param>
        /// <param name="page">Loaded items page.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<ItemDto>>> GetPartAsync(
            int page,
            string token = default,
            int? categoryId = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get owned items async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="categoryId">Category's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<ItemDto>>> GetOwnedAsync(
            string token = default,
            int? categoryId = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Search items async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="categoryId">Category's id.</param>
        /// <param name="searchQuery">Search query.</param>
        /// <param name="colorIndexes">Color indexes.</param>
        /// <param name="imageFile">Image file name.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<ItemSearchDto>>> SearchAsync(
            string token = default,
            int? categoryId = default,
            string? searchQuery = default,
            int[]? colorIndexes = default,
            string? imageFile = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get item with specified id async.
        /// </summary>
        /// <param name="id">Item's id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<ItemDto>> GetItemAsync(
            string id,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get article of item with specified id async.
        /// </summary>
        /// <param name="id">Item's id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<ItemArticleDto>> GetItemArticleAsync(
            string id,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get tags of item with specified id async.
        /// </summary>
        /// <param name="id">Item's id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<ItemTagsDto>> GetItemTagsAsync(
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
        Task<TryResult<ItemModelDto>> GetItemLinkAsync(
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
        Task<TryResult<ItemExistDto>> IsItemExistAsync(
            string name,
            int categoryId,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get items properties: packages, formFactors etc. async.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult" />.</returns>
        Task<TryResult<ItemsPropertiesDto>> GetItemsPropertiesAsync(
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Parse item from external link.
        /// </summary>
        /// <param name="externalItemLink">Link to draft item.</param>
        /// <param name="author">Item author.</param>
        /// <param name="categoryId">Category id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<TryResult<ItemDto>> ParseDraftAsync(
            string externalItemLink,
            string author,
            int? categoryId,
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
        Task<TryResult<ItemDto>> UploadItemAsync(
            UploaderModelItem item,
            string token = default,
            Action<UploadItemProgress> progress = default,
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
        ///     Get voting status for item.
        /// </summary>
        /// <param name="itemId">Item id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<TryResult<ItemVotingStatusDto>> GetVotingStatusAsync(
            string itemId,
            string token = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Vote item.
        /// </summary>
        /// <param name="itemId">Item id.</param>
        /// <param name="direction">Vote direction.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<TryResult<ItemVotingStatusDto>> VoteAsync(
            string itemId,
            ItemVoteDirection direction,
            string token = default,
            CancellationToken cancellationToken = default);

        #endregion
    }
}
