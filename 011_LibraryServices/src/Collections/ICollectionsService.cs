namespace Library.Services.Collections
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using Infrastructure;
    using Library.Domain.DTO;

    /// <summary>
    ///     Collections service.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface ICollectionsService
    {
        #region methods

        /// <summary>
        ///     Get collections async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<CollectionDto>>> GetCollectionsAsync(
            string token,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> GetCollectionAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get collections info async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<CollectionInfoDto>>> GetCollectionsInfoAsync(
            string token,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get collection info async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionInfoDto>> GetCollectionInfoAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Add collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionName">Collection's name.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> AddCollectionAsync(
            string token,
            string collectionName,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Edit collection by id async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="collectionName">Collection's name.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> EditCollectionAsync(
            string token,
            int collectionId,
            string collectionName,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Delete collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult" /> object.</returns>
        Task<TryResult> DeleteCollectionAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Add share collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> AddShareCollectionAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Delete share collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> DeleteShareCollectionAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Add access collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> AddAccessCollectionAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Delete access collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult" /> object.</returns>
        Task<TryResult> DeleteAccessCollectionAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Add copy collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> AddCopyCollectionAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Add item collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="itemId">Item's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionItemDto>> AddItemCollectionAsync(
            string token,
            int collectionId,
            string itemId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Add personal item collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="itemId">Item's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionItemDto>> AddPersonalItemCollectionAsync(
            string token,
            int collectionId,
            string itemId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Delete item collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="itemId">Item's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> DeleteItemCollectionAsync(
            string token,
            int collectionId,
            string itemId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Delete personal item collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="itemId">Item's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> DeletePersonalItemCollectionAsync(
            string token,
            int collectionId,
            string itemId,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Delete all items collection async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="collectionId">Collection's id.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult{TResult}" /> object.</returns>
        Task<TryResult<CollectionDto>> DeleteAllItemsCollectionAsync(
            string token,
            int collectionId,
            CancellationToken cancellationToken = default);

        #endregion
    }
}
