/*
 * Names the Windows registry root hives as string constants, for use as the first segment of full
 * key paths.
 */
namespace Library.Common
{
    public static class RegistryRootTokens
    {
        /// <summary>
        /// RegistryTokens builds every one of its rooted paths on this root.
        /// </summary>
        public const string HKEY_CURRENT_USER = "HKEY_CURRENT_USER";
        public const string HKEY_LOCAL_MACHINE = "HKEY_LOCAL_MACHINE";
        public const string HKEY_CLASSES_ROOT = "HKEY_CLASSES_ROOT";
        public const string HKEY_USERS = "HKEY_USERS";
        public const string HKEY_PERFORMANCE_DATA = "HKEY_PERFORMANCE_DATA";
        public const string HKEY_CURRENT_CONFIG = "HKEY_CURRENT_CONFIG";
        public const string HKEY_DYN_DATA = "HKEY_DYN_DATA";
    }
}
