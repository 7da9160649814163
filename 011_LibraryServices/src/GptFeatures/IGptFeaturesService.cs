namespace Library.Services.GptFeatures
{
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using Infrastructure;
    using Library.Services.GptFeatures.Models;

    /// <summary>
    ///     GptFeatures service.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface IGptFeaturesService
    {
        #region methods

        /// <summary>
        ///     Get improved text async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <param name="text">Text to improve.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<string>> GetImprovePrompt(string token, string text,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get analyzed image model async.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="path">Path.</param>
        /// <param name="description">Description.</param>
        /// <param name="image">Image.</param>
        /// <param name="mode">Mode.</param>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<N8NAnalyzeImageModel>> GetAnalyzeImage(
            string token,
            string name,
            string path,
            string description,
            string image,
            int mode,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get analyzed vendor model async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="name">Name.</param>
        /// <param name="path">Path.</param>
        /// <param name="description">Description.</param>
        /// <param name="image">Image.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<N8NAnalyzeVendorModel>> GetAnalyzeVendor(
            string token,
            string name,
            string path,
            string description,
            string image,
            CancellationToken cancellationToken = default);

        /// <summary>
        ///     Get analyzed category model async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="name">Name.</param>
        /// <param name="path">Path.</param>
        /// <param name="description">Description.</param>
        /// <param name="image">Image.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<N8NAnalyzeCategoryModel>> GetAnalyzeCategory(
            string token,
            string name,
            string path,
            string description,
            string image,
            CancellationToken cancellationToken = default);

        #endregion
    }
}
