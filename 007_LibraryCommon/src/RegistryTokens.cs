/*
 * Builds full registry paths under the current user's hive for the settings key and for
 * registering a custom URL protocol, each nested key extending the one before it.
 */
namespace Library.Common
{
    public class RegistryTokens
    {
        public static readonly string RegistrySettingsKey = $"{RegistryRootTokens.HKEY_CURRENT_USER}\\{ConfigurationTokens.RegistrySettingsSubKey}";
        /// <summary>
        /// A key named after the protocol under SOFTWARE\Classes in the current user's hive
        /// registers that URL scheme for this user alone.
        /// </summary>
        public static readonly string RegistryUrlProtocolKey = $"{RegistryRootTokens.HKEY_CURRENT_USER}\\SOFTWARE\\Classes\\{ConfigurationTokens.RegistryUrlProtocolKey}";
        public static readonly string RegistryUrlProtocolValue = $"URL:{ConfigurationTokens.RegistryUrlProtocolKey} Protocol";
        public static readonly string RegistryUrlProtocolSubKeyName = "URL Protocol";
        /// <summary>
        /// Relies on RegistryUrlProtocolKey being initialized above it, since static initializers
        /// run in textual order.
        /// </summary>
        public static readonly string RegistryUrlProtocolDefaultIconKey = $"{RegistryUrlProtocolKey}\\DefaultIcon";
        /// <summary>
        /// A format template: {0} takes a path, and the escaped quotes wrap it so a path with
        /// spaces stays one value.
        /// </summary>
        public static readonly string RegistryUrlProtocolDefaultIconValue = "\"{0}\"";
        public static readonly string RegistryUrlProtocolShellKey = $"{RegistryUrlProtocolKey}\\shell";
        public static readonly string RegistryUrlProtocolShellOpenKey = $"{RegistryUrlProtocolShellKey}\\open";
        public static readonly string RegistryUrlProtocolShellOpenCommandKey = $"{RegistryUrlProtocolShellOpenKey}\\command";
        /// <summary>
        /// {0} takes the program path through string.Format, while %1 is left for Windows to
        /// replace with the full URL that was opened.
        /// </summary>
        public static readonly string RegistryUrlProtocolShellOpenCommandValue = "\"{0}\" \"%1\"";
    }
}
