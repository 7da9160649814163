/*
 * Reports the running program's version, disk location and name, reading the first two from the
 * entry assembly given by the injected provider. The version is built once into a VersionInfo and
 * cached, so GetVersionInfo and GetVersion share that object, while the location is read again on
 * each call. The name comes from a configuration constant, not from the assembly.
 */
namespace Library.Services.ApplicationInfo
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.ExceptionServices;
    using Common;
    using Infrastructure.Application;
    using Library.Services.ApplicationInfo.Models;

    /// <inheritdoc cref="IApplicationInfoProvider" />
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class ApplicationInfoProvider : IApplicationInfoProvider
    {
        #region fields

        private readonly IEntryAssemblyProvider _entryAssemblyProvider;
        /// <summary>
        /// Null until the first GetVersionInfo call, then reused by every later call.
        /// </summary>
        private VersionInfo _version;

        #endregion

        #region ctor

        public ApplicationInfoProvider(
            IEntryAssemblyProvider entryAssemblyProvider)
        {
            _entryAssemblyProvider = entryAssemblyProvider;
        }

        #endregion

        #region IApplicationInfoProvider

        /// <inheritdoc />
        public VersionInfo GetVersionInfo()
        {
            if (_version == null)
            {
                var entryAssemblyName = _entryAssemblyProvider.Get().GetName();
                var version = entryAssemblyName.Version;
                _version = new VersionInfo(version.Major, version.Minor, version.Build, version.Revision);
            }

            return _version;
        }

        /// <inheritdoc />
        public string GetLocation()
        {
            return _entryAssemblyProvider.Get().Location;
        }

        /// <inheritdoc />
        public string GetName()
        {
            return ConfigurationTokens.ApplicationName;
        }

        /// <inheritdoc />
        public string GetVersion()
        {
            // Formats the cached parts as "Major.Minor.Build.Revision".
            return GetVersionInfo().ToString();
        }

        #endregion
    }
}
