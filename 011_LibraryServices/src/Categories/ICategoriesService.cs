namespace Library.Services.Categories
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using Infrastructure;
    using Library.Domain.DTO;

    /// <summary>
    ///     Categories service.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface ICategoriesService
    {
        #region methods

        /// <summary>
        ///     Get categories async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="searchQuery">Search query, could be null.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <param name="categoryId">Category id.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<CategoryDto>>> GetAsync(
            string token = default,
            int? categoryId = default,
            string searchQuery = default,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Create category by name and categoryId.
        /// </summary>
        /// <param name="name">Category name.</param>
        /// <param name="categoryId">Category's id.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="TryResult" /> object.</returns>
        Task<TryResult> CreateAsync(
            string name,
            int categoryId,
            string token = default,
            CancellationToken cancellationToken = default);

        #endregion
    }
}
