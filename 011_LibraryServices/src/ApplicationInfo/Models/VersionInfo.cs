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
            // All four parts must match. Which version is newer is told by the operators below.
            return Major == other.Major
                && Minor == other.Minor
                && Build == other.Build
                && Revision == other.Revision;
        }

        /// <summary>
        ///     Is the left version newer: parts compared in order, major first.
        /// </summary>
        public static bool operator >(
            VersionInfo left,
            VersionInfo right)
        {
            return Compare(left, right) > 0;
        }

        /// <summary>
        ///     Is the left version older.
        /// </summary>
        public static bool operator <(
            VersionInfo left,
            VersionInfo right)
        {
            return Compare(left, right) < 0;
        }

        private static int Compare(
            VersionInfo left,
            VersionInfo right)
        {
            var result = left.Major.CompareTo(right.Major);
            result = result != 0 ? result : left.Minor.CompareTo(right.Minor);
            result = result != 0 ? result : left.Build.CompareTo(right.Build);
            return result != 0 ? result : left.Revision.CompareTo(right.Revision);
        }

        #endregion
    }
}
