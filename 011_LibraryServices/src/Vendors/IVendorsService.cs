namespace Library.Services.Vendors
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using Infrastructure;
    using Library.Domain.DTO;

    /// <summary>
    ///     Vendors service.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface IVendorsService
    {
        #region methods

        /// <summary>
        ///     Get vendors async.
        /// </summary>
        /// <param name="token">Current user token.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns><see cref="Task" />.</returns>
        Task<TryResult<IReadOnlyCollection<VendorDto>>> GetAsync(
            string token = default,
            CancellationToken cancellationToken = default);

        #endregion
    }
}
