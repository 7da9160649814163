namespace Library.Services.ApplicationInfo
{
    using System.Diagnostics.CodeAnalysis;
    using Infrastructure.Application;
    using Library.Services.ApplicationInfo.Models;

    /// <summary>
    ///     Provider for <see cref="IApplicationNameProvider" /> and <see cref="IApplicationVersionProvider" /> implementation.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface IApplicationInfoProvider :
        IApplicationNameProvider,
        IApplicationVersionProvider
    {
        #region methods

        /// <summary>
        ///     Get product version info.
        /// </summary>
        /// <returns>Version.</returns>
        VersionInfo GetVersionInfo();

        /// <summary>
        ///     Get product location.
        /// </summary>
        /// <returns>Location on disk.</returns>
        string GetLocation();

        #endregion
    }
}
