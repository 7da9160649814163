namespace Library.Services.ApplicationInfo
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    /// <summary>
    ///     Provider for <see cref="_Assembly" /> of entry assembly.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public interface IEntryAssemblyProvider
    {
        #region methods

        /// <summary>
        ///     Get entry assembly.
        /// </summary>
        /// <returns><see cref="_Assembly" />.</returns>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        _Assembly Get();

        #endregion
    }
}
