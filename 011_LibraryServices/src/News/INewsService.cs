namespace Library.Services.News
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using Api.News.Requests;
    using Domain.DTO;
    using Infrastructure;

    /// <summary>
    ///     News service.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface INewsService
    {
        #region methods

        /// <summary>
        ///     Get news async.
        /// </summary>
        /// <param name="lastIndex">Last news index.</param>
        /// <param name="destination">News destination.</param>
        /// <param name="newsType">News type.</param>
        /// <param name="utmSource">UTM Source.</param>
        /// <param name="lists">Lists requests.</param>
        /// <param name="featureUses">Features used requests.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<NewsDto>>> GetAsync(
            int lastIndex,
            NewsDestinationType destination,
            NewsType newsType,
            string utmSource,
            ICollection<ListRequest> lists,
            ICollection<FeatureUsedRequest> featureUses,
            CancellationToken cancellationToken = default);

        #endregion
    }
}
