namespace Library.Services.ApplicationInfo.Models
{
    /// <summary>
    ///     Software version info.
    /// </summary>
    public class VersionInfo
    {
        #region ctor

        /// <summary>
        ///     Default ctor.
        /// </summary>
        /// <param name="major">Major version.</param>
        /// <param name="minor">Minor version.</param>
        /// <param name="build">Build version.</param>
        /// <param name="revision">Revision version.</param>
        public VersionInfo(
            int major,
            int minor,
            int build,
            int revision)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        #endregion

        #region props

        /// <summary>
        ///     Major version.
        /// </summary>
        public int Major { get; }

        /// <summary>
        ///     Minor version.
        /// </summary>
        public int Minor { get; }

        /// <summary>
        ///     Build version.
        /// </summary>
        public int Build { get; }

        /// <summary>
        ///     Revision version.
        /// </summary>
        public int Revision { get; }

        #endregion

        #region overrides

        /// <inheritdoc />
        public override string ToString()
        {
            return $"{Major}.{Minor}.{Build}.{Revision}";
        }

        /// <inheritdoc />
        public override bool Equals(
            object obj)
        {
            // Null and objects of any other type are never equal to a version.
            if (obj is not VersionInfo versionInfo)
            {
                return false;
            }

            return Equals(versionInfo);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes the same four numbers that Equals compares, so equal versions always hash
            // alike, for example two instances of 1.2.3.4.
            return ToString().GetHashCode();
        }

        #endregion

        #region methods

        /// <summary>
        ///     Is the same version.
        /// </summary>
        /// <param name="other">The other.</param>
        protected bool Equals(
            VersionInfo other)
        {
            // All four parts must match. No ordering is defined, so this cannot tell which version
            // is newer.
            return Major == other.Major
                && Minor == other.Minor
                && Build == other.Build
                && Revision == other.Revision;
        }

        #endregion
    }
}
