/*
 * Stores the application's settings as registry values through an IRegistryProvider and exposes
 * each one as a typed property or a per-key accessor. Fixed settings are RegistrySetting<T>
 * fields, each pairing a stored value name with an optional default, and every property hands the
 * shared _registryProvider to its setting on each call. Values keyed by tab name, email or item id
 * get a RegistrySetting built on first use and cached in a ConcurrentDictionary, with the value
 * name made from the key plus a prefix or suffix. Enums, dates and arrays become ints or strings
 * on write and are parsed back on read, where unparsable text is turned into a fallback or
 * dropped. The Clean methods list every value under the settings key and delete those whose name
 * starts with one prefix.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Library.Common;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.Logic.Comparers.Models;
using Library.Logic.Comparers.Vendors;
using Library.Logic.Enums;
using Library.OS.Registry;
using Microsoft.Win32;

namespace Library.Logic.RegistrySettingsProvider
{
    /// <summary>
    /// Each property reads or writes the registry through its RegistrySetting on every access; the
    /// download states, written by another process, are read afresh so they show up on the next read.
    /// </summary>
    public class RegistrySettingsProvider : IRegistrySettingsProvider
    {
        /// <summary>
        /// Value-name prefixes for the per-item entries, matched case-sensitively with StartsWith
        /// by the Clean methods. "DraftPath_" does not match names like "DraftPathA_5", because the
        /// tenth character is '_' in one and 'A' in the other. Cleaning user draft paths therefore
        /// leaves admin draft paths in place, and the other way round.
        /// </summary>
        private const string DraftItemPathSettingsPrefix = "DraftPath_";
        private const string AdminDraftItemPathSettingsPrefix = "DraftPathA_";
        /// <summary>
        /// Download states are stored as this prefix followed by the item id, so item "42" uses the
        /// value name "State_42".
        /// </summary>
        private const string ItemDownloadStateSettingsPrefix = "State_";

        /// <summary>
        /// All registry reads and writes go through this provider. It is passed to every
        /// RegistrySetting call and is also used directly for listing, bulk deletion and the URL
        /// protocol keys.
        /// </summary>
        private readonly IPathProvider _pathProvider;
        private readonly IRegistryProvider _registryProvider;

        /// <summary>
        /// Each string is the stored value name, so renaming one makes the property stop seeing
        /// values saved under the old name. Where a second argument is given it is the setting's
        /// default; the sort properties read it back through DefaultValue.
        /// </summary>
        private readonly RegistrySetting<string> _installPathSetting = new("InstallPath");
        private readonly RegistrySetting<bool> _isFirstStartSetting = new("IsFirstStart", true);
        private readonly RegistrySetting<bool> _isAnalyticsEnabledSetting = new("IsAnalyticsEnabled", true);
        private readonly RegistrySetting<bool> _isFirstDetectedBadMaxVersionSetting = new("IsFirstDetectedBadMaxVersion", true);
        private readonly RegistrySetting<bool> _isAppRestartedSetting = new("IsAppRestarted");
        private readonly RegistrySetting<bool> _isShowInstalledUpdateSetting = new("IsShowInstalledUpdate");
        private readonly RegistrySetting<bool> _isTopmostEnabledSetting = new("IsTopmostEnabled");
        private readonly RegistrySetting<string> _libraryPathSetting = new("LibraryPath");
        private readonly RegistrySetting<string> _modelSearchDirectorySetting = new("ModelSearchDirectory");
        private readonly RegistrySetting<string> _imagesSearchDirectorySetting = new("ImagesSearchDirectory");
        private readonly RegistrySetting<bool> _isUploadImagesOnUploadDraftsSetting = new("IsUploadImagesOnUploadDraftsSetting", true);
        private readonly RegistrySetting<bool> _isUploadPropertiesOnUploadDraftsSetting = new("IsUploadPropertiesOnUploadDraftsSetting", true);
        private readonly RegistrySetting<string> _searchDraftArchivesDirectorySetting = new("SearchDraftArchivesDirectory");
        private readonly RegistrySetting<string> _searchDraftArchivesExternalAuthorLinkSetting = new("SearchDraftArchivesExternalAuthorLink");
        private readonly RegistrySetting<string> _emailSetting = new("Email");
        private readonly RegistrySetting<string> _lastSuccessEmailSetting = new("LastSuccessEmail");
        private readonly RegistrySetting<bool> _isShowLargeImageSetting = new("IsShowLargeImage");
        private readonly RegistrySetting<bool> _isShowAllVendorsSetting = new("IsShowAllVendors", true);
        private readonly RegistrySetting<string> _tokenSetting = new("Token");
        private readonly RegistrySetting<int> _switchTo2DModeCountSetting = new("SwitchTo2DModeCount");
        private readonly RegistrySetting<int> _uploaderSelectedVendorSetting = new("UploaderVendor");
        private readonly RegistrySetting<int> _uploaderSelectedCategorySetting = new("UploaderCategory");
        private readonly RegistrySetting<bool> _isLastSubscriptionInitialSetting = new("IsLastSubscriptionInitial");
        private readonly RegistrySetting<string> _initialSubscriptionEndedDateSetting = new("InitialSubscriptionEndedDate");
        private readonly RegistrySetting<bool> _isShowMaxBadVersionWarningDisabledSetting = new("IsShowMaxBadVersionWarningDisabled");
        private readonly RegistrySetting<bool> _isEmailConfirmedSetting = new("IsEmailConfirmed");
        private readonly RegistrySetting<string> _basketSetting = new("Basket");
        private readonly RegistrySetting<string> _selectedTabSetting = new("SelectedTab");
        private readonly RegistrySetting<bool> _isUseRealWorldSetting = new("UseRealWorldMaps", true);
        private readonly RegistrySetting<int> _sortItemTypeSetting = new("SortItemType", 1);
        private readonly RegistrySetting<int> _sortVendorTypeSetting = new("SortVendorType", 1);
        private readonly RegistrySetting<int> _showMaterialMenuSetting = new("ShowMaterialMenu", 1);
        /// <summary>
        /// CurrentDownloading reads and writes this value under the name "LastDialogCount", not
        /// under a name matching the property, so look it up by that name.
        /// </summary>
        private readonly RegistrySetting<int> _currentDownloadingSetting = new("LastDialogCount");
        /// <summary>
        /// Layout defaults used when nothing is stored: a navigation pane 230 wide, a collections
        /// pane 150 wide, and a main window at left 50, top 50, sized 1020 by 660.
        /// </summary>
        private readonly RegistrySetting<int> _navigationSizeSetting = new("NavigationSize", 230);
        private readonly RegistrySetting<int> _collectionsSizeSetting = new("CollectionsSize", 150);
        private readonly RegistrySetting<int> _mainWindowTopSetting = new("MainWindowTop", 50);
        private readonly RegistrySetting<int> _mainWindowLeftSetting = new("MainWindowLeft", 50);
        private readonly RegistrySetting<int> _mainWindowWidthSetting = new("MainWindowWidth", 1020);
        private readonly RegistrySetting<int> _mainWindowHeightSetting = new("MainWindowHeight", 660);
        private readonly RegistrySetting<bool> _isMainWindowMaximizedSetting = new("IsMainWindowMaximized");
        /// <summary>
        /// The next-item dialog position defaults to offsets from ConfigurationTokens rather than
        /// to literal numbers.
        /// </summary>
        private readonly RegistrySetting<int> _showNextItemTopSetting = new("ShowNextItemTop", ConfigurationTokens.ShowNextItemDialogTopOffset);
        private readonly RegistrySetting<int> _showNextItemLeftSetting = new("ShowNextItemLeft", ConfigurationTokens.ShowNextItemDialogLeftOffset);
        private readonly RegistrySetting<int> _activeCollectionSetting = new("ActiveCollection");
        private readonly RegistrySetting<bool> _isDontShowOnSendToMaxDialogSetting = new("DontShowOnSendToMaxDialog");
        private readonly RegistrySetting<string> _lastCollectionExportDirectorySetting = new("LastCollectionExportDirectory");
        /// <summary>
        /// Nullable int settings, so an unset upload field can be written and read as null, kept
        /// apart from 0.
        /// </summary>
        private readonly RegistrySetting<int?> _lastAdminItemUploadPriceSetting = new("LastAdminItemUploadPrice");
        private readonly RegistrySetting<string> _lastAdminItemUploadTagsSetting = new("LastAdminItemUploadTags");
        private readonly RegistrySetting<string> _lastAdminItemUploadAuthorSetting = new("LastAdminItemUploadAuthor");
        private readonly RegistrySetting<int?> _lastAdminItemUploadFormSetting = new("LastAdminItemUploadForm");
        private readonly RegistrySetting<int?> _lastAdminItemUploadRenderSetting = new("LastAdminItemUploadRender");
        private readonly RegistrySetting<int?> _lastAdminItemUploadVendorIdSetting = new("LastAdminItemUploadVendorId");
        private readonly RegistrySetting<int?> _lastAdminItemUploadCategoryIdSetting = new("LastAdminItemUploadCategoryId");
        private readonly RegistrySetting<int?> _lastAdminItemUploadAccessStatusSetting = new("LastAdminItemUploadAccessStatus");
        /// <summary>
        /// Holds the materials as enum numbers joined by commas; see
        /// LastAdminItemUploadItemMaterials for the format.
        /// </summary>
        private readonly RegistrySetting<string> _lastAdminItemUploadItemMaterialsSetting = new("LastAdminItemUploadItemMaterials");
        private readonly RegistrySetting<string> _lastParseDraftAuthor = new("LastParseDraftAuthor");
        private readonly RegistrySetting<int?> _lastParseDraftCategoryId = new("LastParseDraftCategoryId");
        private readonly RegistrySetting<string> _lastDownloadItemsCsvFilePath = new("LastDownloadItemsCsvFilePath");
        private readonly RegistrySetting<string> _lastDownloadItemsFolderToSave = new("LastDownloadItemsFolderToSave");
        private readonly RegistrySetting<bool> _lastDownloadItemsIsGuidAsFolderName = new("LastDownloadItemsIsGuidAsFolderName", true);
        private readonly RegistrySetting<bool> _lastDownloadItemsIsUnpackArchives = new("LastDownloadItemsIsUnpackArchives", true);
        private readonly RegistrySetting<bool> _lastDownloadItemsIsOverwriteDownloadedModels = new("LastDownloadItemsIsOverwriteDownloadedModels");
        private readonly RegistrySetting<int> _lastDownloadCategoryCategoryId = new("LastDownloadCategoryCategoryId");
        private readonly RegistrySetting<string> _lastDownloadCategoryVendorIds = new("LastDownloadCategoryVendorIds");
        private readonly RegistrySetting<string> _lastDownloadCategoryFolderToSave = new("LastDownloadCategoryFolderToSave");
        private readonly RegistrySetting<int> _lastDownloadCategoryOnlyTopPopular = new("LastDownloadCategoryOnlyTopPopular");
        private readonly RegistrySetting<bool> _lastDownloadCategoryIsGuidAsFolderName = new("LastDownloadCategoryIsGuidAsFolderName", true);
        private readonly RegistrySetting<bool> _lastDownloadCategoryIsUnpackArchives = new("LastDownloadCategoryIsUnpackArchives", true);
        private readonly RegistrySetting<bool> _lastDownloadCategoryIsOnlyWithAuthor = new("LastDownloadCategoryIsOnlyWithAuthor");
        private readonly RegistrySetting<bool> _lastDownloadCategoryIsOverwriteDownloadedModels = new("LastDownloadCategoryIsOverwriteDownloadedModels");
        private readonly RegistrySetting<bool> _lastDownloadCategoryIsOnlyWithoutAdditionalImages = new("LastDownloadCategoryIsOnlyWithoutAdditionalImages");
        /// <summary>
        /// Defaults to -1, so with nothing stored the index reads as less than 0.
        /// </summary>
        private readonly RegistrySetting<int> _lastNewsIndexSetting = new("LastNewsIndex", -1);
        private readonly RegistrySetting<string> _lastItemsUpdateSetting = new("LastItemsUpdate");
        private readonly RegistrySetting<string> _lastUserEmailSetting = new("LastUserEmail");
        private readonly RegistrySetting<string> _lastUserGroupsSetting = new("LastUserGroups");
        /// <summary>
        /// Holds only a two-letter language code and defaults to string.Empty; see the Locale
        /// property.
        /// </summary>
        private readonly RegistrySetting<string?> _localeSetting = new("Locale", string.Empty);

        private readonly RegistrySetting<bool> _isDontShowDropHintSetting = new("IsDontShowDropHint");
        private readonly RegistrySetting<bool> _isDontShowTopmostSetting = new("IsDontShowTopmost");
        private readonly RegistrySetting<bool> _isDontShowOnboarding = new("IsDontShowOnboarding");
        private readonly RegistrySetting<bool> _isDontShowUploadItemHint = new("IsDontShowUploadItemHint");

        /// <summary>
        /// Per-key settings are created on first use and cached by key. Nothing is ever removed
        /// from these dictionaries, not even by the Delete and Clean methods. Each distinct tab,
        /// email or id seen therefore keeps one RegistrySetting for the life of the provider.
        /// </summary>
        private readonly ConcurrentDictionary<string, RegistrySetting<int?>> _tabLastCategorySettings = new();
        private readonly ConcurrentDictionary<string, RegistrySetting<int>> _onModerationSettings = new();
        private readonly ConcurrentDictionary<string, RegistrySetting<decimal?>> _balanceSettings = new();
        private readonly ConcurrentDictionary<string, RegistrySetting<string>> _draftItemPathSettings = new();
        private readonly ConcurrentDictionary<string, RegistrySetting<string>> _adminDraftItemPathSettings = new();
        private readonly ConcurrentDictionary<string, RegistrySetting<string>> _itemDownloadStateSettings = new();

        /// <summary>
        /// Only stores the dependencies. The field initializers build RegistrySetting objects
        /// without a provider, so no registry access happens until a member is used.
        /// </summary>
        public RegistrySettingsProvider(
            IPathProvider pathProvider,
            IRegistryProvider registryProvider)
        {
            _pathProvider = pathProvider;
            _registryProvider = registryProvider;
        }

        /// <summary>
        /// Stores the folder of the entry assembly as InstallPath, taking the directory part from
        /// _pathProvider. GetEntryAssembly can return null and Location is empty for a single-file
        /// app. The write is skipped unless IsSignificant accepts the location.
        /// </summary>
        public void ResetInstallPath()
        {
            var location = Assembly.GetEntryAssembly()?.Location;
            if (location.IsSignificant())
            {
                _installPathSetting.SetValue(_registryProvider, _pathProvider.GetDirectoryName(location));
            }
        }

        /// <summary>
        /// Writes the key chain for a URL protocol registration: the protocol key, then
        /// DefaultIcon, shell, shell\open and shell\open\command. The icon and the command carry
        /// the path of the running executable. It returns early when the entry assembly's location
        /// is null or empty, so none of the keys are touched then.
        /// </summary>
        public void ResetUrlProtocol()
        {
            var location = Assembly.GetEntryAssembly()?.Location;
            if (location.IsNullOrEmpty())
            {
                return;
            }

            // Each TrySetValue result is ignored, so a failed write does not stop the later ones
            // and the method reports nothing to its caller.
            _registryProvider.TrySetValue(RegistryTokens.RegistryUrlProtocolKey, string.Empty, RegistryTokens.RegistryUrlProtocolValue, RegistryValueKind.String);
            _registryProvider.TrySetValue(RegistryTokens.RegistryUrlProtocolKey, RegistryTokens.RegistryUrlProtocolSubKeyName, string.Empty, RegistryValueKind.String);
            // The icon and command templates are filled with string.Format, so the executable path
            // appears wherever each template places its first format item.
            _registryProvider.TrySetValue(RegistryTokens.RegistryUrlProtocolDefaultIconKey, string.Empty, string.Format(RegistryTokens.RegistryUrlProtocolDefaultIconValue, location), RegistryValueKind.String);
            _registryProvider.TrySetValue(RegistryTokens.RegistryUrlProtocolShellKey, string.Empty, string.Empty, RegistryValueKind.String);
            _registryProvider.TrySetValue(RegistryTokens.RegistryUrlProtocolShellOpenKey, string.Empty, string.Empty, RegistryValueKind.String);
            _registryProvider.TrySetValue(RegistryTokens.RegistryUrlProtocolShellOpenCommandKey, string.Empty, string.Format(RegistryTokens.RegistryUrlProtocolShellOpenCommandValue, location), RegistryValueKind.String);
        }

        /// <summary>
        /// Lists every value under the settings key and drops those whose name equals the email
        /// setting, the token setting or "HardwareId", ignoring case, so "TOKEN" is dropped too.
        /// Per-item entries such as State_ and DraftPath_ values are kept. The result is the
        /// provider's TryResult with its payload replaced by the filtered array.
        /// </summary>
        public TryResult<RegistryRecord[]> GetAllPublicRecords()
        {
            return _registryProvider
                .TryGetValues(RegistryTokens.RegistrySettingsKey)
                .ChangePayload(records => records
                    .Where(record => !record.Key.Equals(_emailSetting.RegistryKey, StringComparison.OrdinalIgnoreCase)
                        && !record.Key.Equals(_tokenSetting.RegistryKey, StringComparison.OrdinalIgnoreCase)
                        && !record.Key.Equals("HardwareId", StringComparison.OrdinalIgnoreCase))
                    .ToArray());
        }

        /// <summary>
        /// There is no setter. The value changes only through GetValueAndWriteIfMissing, which
        /// receives false, while the field's own default is true.
        /// </summary>
        public bool IsFirstStart
        {
            get => _isFirstStartSetting.GetValueAndWriteIfMissing(_registryProvider, false);
        }

        /// <summary>
        /// Read-only with a default of true. This class only reads the value and never writes it.
        /// </summary>
        public bool IsAnalyticsEnabled => _isAnalyticsEnabledSetting.GetValue(_registryProvider);

        /// <summary>
        /// Same read pattern as IsFirstStart: no setter, the field default is true, and false is
        /// passed to GetValueAndWriteIfMissing.
        /// </summary>
        public bool IsFirstDetectedBadMaxVersion
        {
            get => _isFirstDetectedBadMaxVersionSetting.GetValueAndWriteIfMissing(_registryProvider, false);
        }

        public bool IsAppRestarted
        {
            get => _isAppRestartedSetting.GetValue(_registryProvider);
            set => _isAppRestartedSetting.SetValue(_registryProvider, value);
        }

        public bool IsShowInstalledUpdate
        {
            get => _isShowInstalledUpdateSetting.GetValue(_registryProvider);
            set => _isShowInstalledUpdateSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Unlike the other plain flags, the getter uses GetValueAndWriteIfMissing, called without
        /// the extra argument IsFirstStart passes. It also has a normal setter.
        /// </summary>
        public bool IsTopmostEnabled
        {
            get => _isTopmostEnabledSetting.GetValueAndWriteIfMissing(_registryProvider);
            set => _isTopmostEnabledSetting.SetValue(_registryProvider, value);
        }

        public bool IsDontShowDropHint
        {
            get => _isDontShowDropHintSetting.GetValue(_registryProvider);
            set => _isDontShowDropHintSetting.SetValue(_registryProvider, value);
        }

        public bool IsDontShowTopmost
        {
            get => _isDontShowTopmostSetting.GetValue(_registryProvider);
            set => _isDontShowTopmostSetting.SetValue(_registryProvider, value);
        }

        public bool IsDontShowOnboarding
        {
            get => _isDontShowOnboarding.GetValue(_registryProvider);
            set => _isDontShowOnboarding.SetValue(_registryProvider, value);
        }

        public bool IsDontShowUploadItemHint
        {
            get => _isDontShowUploadItemHint.GetValue(_registryProvider);
            set => _isDontShowUploadItemHint.SetValue(_registryProvider, value);
        }

        public string? LibraryPath
        {
            get => _libraryPathSetting.GetValue(_registryProvider);
            set => _libraryPathSetting.SetValue(_registryProvider, value);
        }

        public string? ModelSearchDirectory
        {
            get => _modelSearchDirectorySetting.GetValue(_registryProvider);
            set => _modelSearchDirectorySetting.SetValue(_registryProvider, value);
        }

        public string? ImagesSearchDirectory
        {
            get => _imagesSearchDirectorySetting.GetValue(_registryProvider);
            set => _imagesSearchDirectorySetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// The stored names of this setting and the next one end in "Setting", unlike the property
        /// names. They must stay as written to keep reading values already stored.
        /// </summary>
        public bool IsUploadImagesOnUploadDrafts
        {
            get => _isUploadImagesOnUploadDraftsSetting.GetValue(_registryProvider);
            set => _isUploadImagesOnUploadDraftsSetting.SetValue(_registryProvider, value);
        }

        public bool IsUploadPropertiesOnUploadDrafts
        {
            get => _isUploadPropertiesOnUploadDraftsSetting.GetValue(_registryProvider);
            set => _isUploadPropertiesOnUploadDraftsSetting.SetValue(_registryProvider, value);
        }

        public string? SearchDraftArchivesDirectory
        {
            get => _searchDraftArchivesDirectorySetting.GetValue(_registryProvider);
            set => _searchDraftArchivesDirectorySetting.SetValue(_registryProvider, value);
        }

        public string? SearchDraftArchivesExternalAuthorLink
        {
            get => _searchDraftArchivesExternalAuthorLinkSetting.GetValue(_registryProvider);
            set => _searchDraftArchivesExternalAuthorLinkSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// The setter passes value.IsNullOrEmpty() as the remove flag of SetValueOrRemove, so
        /// clearing the email routes to removal instead of a plain write. LastSuccessEmail and
        /// Token use the same pattern.
        /// </summary>
        public string? Email
        {
            get => _emailSetting.GetValue(_registryProvider);
            set => _emailSetting.SetValueOrRemove(_registryProvider, value, value.IsNullOrEmpty());
        }

        public string? LastSuccessEmail
        {
            get => _lastSuccessEmailSetting.GetValue(_registryProvider);
            set => _lastSuccessEmailSetting.SetValueOrRemove(_registryProvider, value, value.IsNullOrEmpty());
        }

        public bool IsShowLargeImage
        {
            get => _isShowLargeImageSetting.GetValue(_registryProvider);
            set => _isShowLargeImageSetting.SetValue(_registryProvider, value);
        }

        public bool IsShowAllVendors
        {
            get => _isShowAllVendorsSetting.GetValue(_registryProvider);
            set => _isShowAllVendorsSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Like Email, this value is left out of GetAllPublicRecords.
        /// </summary>
        public string? Token
        {
            get => _tokenSetting.GetValue(_registryProvider);
            set => _tokenSetting.SetValueOrRemove(_registryProvider, value, value.IsNullOrEmpty());
        }

        public int SwitchTo2DModeCount
        {
            get => _switchTo2DModeCountSetting.GetValue(_registryProvider);
            set => _switchTo2DModeCountSetting.SetValue(_registryProvider, value);
        }

        public int UploaderSelectedVendor
        {
            get => _uploaderSelectedVendorSetting.GetValue(_registryProvider);
            set => _uploaderSelectedVendorSetting.SetValue(_registryProvider, value);
        }

        public int UploaderSelectedCategory
        {
            get => _uploaderSelectedCategorySetting.GetValue(_registryProvider);
            set => _uploaderSelectedCategorySetting.SetValue(_registryProvider, value);
        }

        public bool IsLastSubscriptionInitial
        {
            get => _isLastSubscriptionInitialSetting.GetValue(_registryProvider);
            set => _isLastSubscriptionInitialSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Written with ToShortDateString, which uses the current culture and drops the time, so a
        /// value with a time of day reads back at midnight of the same day. Missing or unparsable
        /// text reads as DateTime.MinValue. Both directions use the current culture, so text
        /// written under one culture may parse differently, or fail, under another.
        /// </summary>
        public DateTime InitialSubscriptionEndedDate
        {
            get => DateTime.TryParse(_initialSubscriptionEndedDateSetting.GetValue(_registryProvider), out var dateTime)
                ? dateTime
                : DateTime.MinValue;
            set => _initialSubscriptionEndedDateSetting.SetValue(_registryProvider, value.ToShortDateString());
        }

        public bool IsShowMaxBadVersionWarningDisabled
        {
            get => _isShowMaxBadVersionWarningDisabledSetting.GetValue(_registryProvider);
            set => _isShowMaxBadVersionWarningDisabledSetting.SetValue(_registryProvider, value);
        }

        public bool IsEmailConfirmed
        {
            get => _isEmailConfirmedSetting.GetValue(_registryProvider);
            set => _isEmailConfirmedSetting.SetValue(_registryProvider, value);
        }

        public string? Basket
        {
            get => _basketSetting.GetValue(_registryProvider);
            set => _basketSetting.SetValue(_registryProvider, value);
        }

        public string? SelectedTab
        {
            get => _selectedTabSetting.GetValue(_registryProvider);
            set => _selectedTabSetting.SetValue(_registryProvider, value);
        }

        public bool IsUseRealWorld
        {
            get => _isUseRealWorldSetting.GetValue(_registryProvider);
            set => _isUseRealWorldSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Stored as the enum's int. On read, ToEnum is handed the field default 1, cast to
        /// SortItemType, as its fallback argument. SortVendorType and ShowMaterialType below follow
        /// the same pattern with their own defaults of 1.
        /// </summary>
        public SortItemType SortItemType
        {
            get => _sortItemTypeSetting.GetValue(_registryProvider).ToEnum((SortItemType)_sortItemTypeSetting.DefaultValue);
            set => _sortItemTypeSetting.SetValue(_registryProvider, (int)value);
        }

        public SortVendorType SortVendorType
        {
            get => _sortVendorTypeSetting.GetValue(_registryProvider).ToEnum((SortVendorType)_sortVendorTypeSetting.DefaultValue);
            set => _sortVendorTypeSetting.SetValue(_registryProvider, (int)value);
        }

        public ShowMaterialType ShowMaterialType
        {
            get => _showMaterialMenuSetting.GetValue(_registryProvider).ToEnum((ShowMaterialType)_showMaterialMenuSetting.DefaultValue);
            set => _showMaterialMenuSetting.SetValue(_registryProvider, (int)value);
        }

        public int CurrentDownloading
        {
            get => _currentDownloadingSetting.GetValue(_registryProvider);
            set => _currentDownloadingSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Pane sizes default to 230 and 150 when no value is stored. They are saved as plain ints
        /// with no range check here.
        /// </summary>
        public int NavigationSize
        {
            get => _navigationSizeSetting.GetValue(_registryProvider);
            set => _navigationSizeSetting.SetValue(_registryProvider, value);
        }

        public int CollectionsSize
        {
            get => _collectionsSizeSetting.GetValue(_registryProvider);
            set => _collectionsSizeSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Window position and size default to 50, 50, 1020 and 660. Values are written back
        /// exactly as given, with no check here that they fit a screen.
        /// </summary>
        public int MainWindowTop
        {
            get => _mainWindowTopSetting.GetValue(_registryProvider);
            set => _mainWindowTopSetting.SetValue(_registryProvider, value);
        }

        public int MainWindowLeft
        {
            get => _mainWindowLeftSetting.GetValue(_registryProvider);
            set => _mainWindowLeftSetting.SetValue(_registryProvider, value);
        }

        public int MainWindowWidth
        {
            get => _mainWindowWidthSetting.GetValue(_registryProvider);
            set => _mainWindowWidthSetting.SetValue(_registryProvider, value);
        }

        public int MainWindowHeight
        {
            get => _mainWindowHeightSetting.GetValue(_registryProvider);
            set => _mainWindowHeightSetting.SetValue(_registryProvider, value);
        }

        public bool IsMainWindowMaximized
        {
            get => _isMainWindowMaximizedSetting.GetValue(_registryProvider);
            set => _isMainWindowMaximizedSetting.SetValue(_registryProvider, value);
        }

        public int ShowNextItemTop
        {
            get => _showNextItemTopSetting.GetValue(_registryProvider);
            set => _showNextItemTopSetting.SetValue(_registryProvider, value);
        }

        public int ShowNextItemLeft
        {
            get => _showNextItemLeftSetting.GetValue(_registryProvider);
            set => _showNextItemLeftSetting.SetValue(_registryProvider, value);
        }

        public int ActiveCollection
        {
            get => _activeCollectionSetting.GetValue(_registryProvider);
            set => _activeCollectionSetting.SetValue(_registryProvider, value);
        }

        public bool IsDontShowOnSendToMaxDialog
        {
            get => _isDontShowOnSendToMaxDialogSetting.GetValue(_registryProvider);
            set => _isDontShowOnSendToMaxDialogSetting.SetValue(_registryProvider, value);
        }

        public string? LastCollectionExportDirectory
        {
            get => _lastCollectionExportDirectorySetting.GetValue(_registryProvider);
            set => _lastCollectionExportDirectorySetting.SetValue(_registryProvider, value);
        }

        public int? LastAdminItemUploadPrice
        {
            get => _lastAdminItemUploadPriceSetting.GetValue(_registryProvider);
            set => _lastAdminItemUploadPriceSetting.SetValue(_registryProvider, value);
        }

        public string? LastAdminItemUploadTags
        {
            get => _lastAdminItemUploadTagsSetting.GetValue(_registryProvider);
            set => _lastAdminItemUploadTagsSetting.SetValue(_registryProvider, value);
        }

        public string? LastAdminItemUploadAuthor
        {
            get => _lastAdminItemUploadAuthorSetting.GetValue(_registryProvider);
            set => _lastAdminItemUploadAuthorSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// A null enum is cast to a null int? and written through SetValue. The getter converts the
        /// stored int back with ToNullableEnum. Render and access status below use the same
        /// mapping.
        /// </summary>
        public ItemForm? LastAdminItemUploadForm
        {
            get => _lastAdminItemUploadFormSetting.GetValue(_registryProvider).ToNullableEnum<ItemForm>();
            set => _lastAdminItemUploadFormSetting.SetValue(_registryProvider, (int?)value);
        }

        public ItemRender? LastAdminItemUploadRender
        {
            get => _lastAdminItemUploadRenderSetting.GetValue(_registryProvider).ToNullableEnum<ItemRender>();
            set => _lastAdminItemUploadRenderSetting.SetValue(_registryProvider, (int?)value);
        }

        public int? LastAdminItemUploadVendorId
        {
            get => _lastAdminItemUploadVendorIdSetting.GetValue(_registryProvider);
            set => _lastAdminItemUploadVendorIdSetting.SetValue(_registryProvider, value);
        }

        public int? LastAdminItemUploadCategoryId
        {
            get => _lastAdminItemUploadCategoryIdSetting.GetValue(_registryProvider);
            set => _lastAdminItemUploadCategoryIdSetting.SetValue(_registryProvider, value);
        }

        public ItemAccessStatus? LastAdminItemUploadAccessStatus
        {
            get => _lastAdminItemUploadAccessStatusSetting.GetValue(_registryProvider).ToNullableEnum<ItemAccessStatus>();
            set => _lastAdminItemUploadAccessStatusSetting.SetValue(_registryProvider, (int?)value);
        }

        /// <summary>
        /// The stored text is a comma-separated list of enum numbers. Each piece goes through
        /// int.TryParse, which allows surrounding spaces, and then through ToNullableEnum; pieces
        /// that fail either step are dropped. "3, x,5" yields the members for 3 and 5, provided
        /// ToNullableEnum accepts both. No stored text gives null. An empty string gives an empty
        /// array, because Split returns one empty piece that fails to parse.
        /// </summary>
        public ItemMaterial[] LastAdminItemUploadItemMaterials
        {
            get
            {
                var values = _lastAdminItemUploadItemMaterialsSetting.GetValue(_registryProvider);
                if (values == null)
                {
                    return null;
                }

                return values
                    .Split(',')
                    .Select(v => int.TryParse(v, out var intValue) ? intValue.ToNullableEnum<ItemMaterial>() : null)
                    .Where(v => v != null)
                    .Select(v => v.Value)
                    .ToArray();
            }
            // Writes the members as ints joined by commas, so two members numbered 3 and 5 become
            // "3,5". Null writes null, and an empty array writes an empty string, which reads back
            // as an empty array.
            set => _lastAdminItemUploadItemMaterialsSetting.SetValue(_registryProvider, value == null ? null : string.Join(",", value.Select(v => (int)v)));
        }

        public string? LastParseDraftAuthor
        {
            get => _lastParseDraftAuthor.GetValue(_registryProvider);
            set => _lastParseDraftAuthor.SetValue(_registryProvider, value);
        }

        public int? LastParseDraftCategoryId
        {
            get => _lastParseDraftCategoryId.GetValue(_registryProvider);
            set => _lastParseDraftCategoryId.SetValue(_registryProvider, value);
        }

        public string? LastDownloadItemsCsvFilePath
        {
            get => _lastDownloadItemsCsvFilePath.GetValue(_registryProvider);
            set => _lastDownloadItemsCsvFilePath.SetValue(_registryProvider, value);
        }

        public string? LastDownloadItemsFolderToSave
        {
            get => _lastDownloadItemsFolderToSave.GetValue(_registryProvider);
            set => _lastDownloadItemsFolderToSave.SetValue(_registryProvider, value);
        }

        public bool LastDownloadItemsIsGuidAsFolderName
        {
            get => _lastDownloadItemsIsGuidAsFolderName.GetValue(_registryProvider);
            set => _lastDownloadItemsIsGuidAsFolderName.SetValue(_registryProvider, value);
        }

        public bool LastDownloadItemsIsUnpackArchives
        {
            get => _lastDownloadItemsIsUnpackArchives.GetValue(_registryProvider);
            set => _lastDownloadItemsIsUnpackArchives.SetValue(_registryProvider, value);
        }

        public bool LastDownloadItemsIsOverwriteDownloadedModels
        {
            get => _lastDownloadItemsIsOverwriteDownloadedModels.GetValue(_registryProvider);
            set => _lastDownloadItemsIsOverwriteDownloadedModels.SetValue(_registryProvider, value);
        }

        public int LastDownloadCategoryCategoryId
        {
            get => _lastDownloadCategoryCategoryId.GetValue(_registryProvider);
            set => _lastDownloadCategoryCategoryId.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Same comma format as the materials list, without enum mapping. "12,,7" reads as [12, 7]
        /// because the empty piece fails int.TryParse. Null stored text gives null.
        /// </summary>
        public int[] LastDownloadCategoryVendorIds
        {
            get
            {
                var values = _lastDownloadCategoryVendorIds.GetValue(_registryProvider);
                if (values == null)
                {
                    return null;
                }

                return values
                    .Split(',')
                    .Select(v => int.TryParse(v, out var intValue) ? intValue : (int?)null)
                    .Where(v => v != null)
                    .Select(v => v.Value)
                    .ToArray();
            }
            // Joins the ids with commas, so [12, 7] becomes "12,7". Null writes null.
            set => _lastDownloadCategoryVendorIds.SetValue(_registryProvider, value == null ? null : string.Join(",", value));
        }

        public string? LastDownloadCategoryFolderToSave
        {
            get => _lastDownloadCategoryFolderToSave.GetValue(_registryProvider);
            set => _lastDownloadCategoryFolderToSave.SetValue(_registryProvider, value);
        }

        public int LastDownloadCategoryOnlyTopPopular
        {
            get => _lastDownloadCategoryOnlyTopPopular.GetValue(_registryProvider);
            set => _lastDownloadCategoryOnlyTopPopular.SetValue(_registryProvider, value);
        }

        public bool LastDownloadCategoryIsGuidAsFolderName
        {
            get => _lastDownloadCategoryIsGuidAsFolderName.GetValue(_registryProvider);
            set => _lastDownloadCategoryIsGuidAsFolderName.SetValue(_registryProvider, value);
        }

        public bool LastDownloadCategoryIsUnpackArchives
        {
            get => _lastDownloadCategoryIsUnpackArchives.GetValue(_registryProvider);
            set => _lastDownloadCategoryIsUnpackArchives.SetValue(_registryProvider, value);
        }

        public bool LastDownloadCategoryIsOnlyWithAuthor
        {
            get => _lastDownloadCategoryIsOnlyWithAuthor.GetValue(_registryProvider);
            set => _lastDownloadCategoryIsOnlyWithAuthor.SetValue(_registryProvider, value);
        }

        public bool LastDownloadCategoryIsOverwriteDownloadedModels
        {
            get => _lastDownloadCategoryIsOverwriteDownloadedModels.GetValue(_registryProvider);
            set => _lastDownloadCategoryIsOverwriteDownloadedModels.SetValue(_registryProvider, value);
        }

        public bool LastDownloadCategoryIsOnlyWithoutAdditionalImages
        {
            get => _lastDownloadCategoryIsOnlyWithoutAdditionalImages.GetValue(_registryProvider);
            set => _lastDownloadCategoryIsOnlyWithoutAdditionalImages.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Plain int with the -1 default from its field; no bounds are enforced here.
        /// </summary>
        public int LastNewsIndex
        {
            get => _lastNewsIndexSetting.GetValue(_registryProvider);
            set => _lastNewsIndexSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Written with the current culture's general format, which keeps the date and time to the
        /// second. Fractions of a second are lost on the round trip, and the parsed value's kind is
        /// Unspecified. Missing or unreadable text reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastItemsUpdate
        {
            get => DateTime.TryParse(_lastItemsUpdateSetting.GetValue(_registryProvider), out var dateTime)
                ? dateTime
                : DateTime.MinValue;
            set => _lastItemsUpdateSetting.SetValue(_registryProvider, value.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Unlike Email, this value and LastUserGroups are written with plain SetValue, so a null
        /// or empty value is not routed to removal.
        /// </summary>
        public string? LastUserEmail
        {
            get => _lastUserEmailSetting.GetValue(_registryProvider);
            set => _lastUserEmailSetting.SetValue(_registryProvider, value);
        }

        public string? LastUserGroups
        {
            get => _lastUserGroupsSetting.GetValue(_registryProvider);
            set => _lastUserGroupsSetting.SetValue(_registryProvider, value);
        }

        /// <summary>
        /// Null, empty or whitespace tab names read as null without touching the registry. Any
        /// other name uses the value "{tabName}_last_category", so tab "Models" reads
        /// "Models_last_category".
        /// </summary>
        public int? GetTabLastCategory(string tabName)
        {
            return tabName.IsNullOrWhiteSpace()
                ? null
                : GetTabLastCategorySetting(tabName).GetValue(_registryProvider);
        }

        /// <summary>
        /// Blank tab names are ignored silently, so nothing is written and no error is raised.
        /// </summary>
        public void SetTabLastCategory(string tabName, int? categoryId)
        {
            if (!tabName.IsNullOrWhiteSpace())
            {
                GetTabLastCategorySetting(tabName).SetValue(_registryProvider, categoryId);
            }
        }

        /// <summary>
        /// GetOrAdd may run the factory more than once when calls race, but it stores and returns
        /// one instance per tab name. Keys are compared with the dictionary's default comparer,
        /// which is case-sensitive, so "Models" and "models" get separate settings.
        /// </summary>
        private RegistrySetting<int?> GetTabLastCategorySetting(string tabName)
        {
            return _tabLastCategorySettings.GetOrAdd(tabName, _ => new RegistrySetting<int?>($"{tabName}_last_category"));
        }

        /// <summary>
        /// A blank email reads as 0. Otherwise the count comes from "OnModeration_{email}", one
        /// value per email address.
        /// </summary>
        public int GetOnModeration(string email)
        {
            return email.IsNullOrWhiteSpace()
                ? 0
                : GetOnModerationSetting(email).GetValue(_registryProvider);
        }

        public void SetOnModeration(string email, int onModeration)
        {
            if (!email.IsNullOrWhiteSpace())
            {
                GetOnModerationSetting(email).SetValue(_registryProvider, onModeration);
            }
        }

        private RegistrySetting<int> GetOnModerationSetting(string email)
        {
            return _onModerationSettings.GetOrAdd(email, _ => new RegistrySetting<int>($"OnModeration_{email}"));
        }

        /// <summary>
        /// A blank email returns 0 rather than null, because default(decimal) is converted to
        /// decimal?. A non-blank email returns whatever GetValue gives for "Balance_{email}".
        /// </summary>
        public decimal? GetBalance(string email)
        {
            return email.IsNullOrWhiteSpace()
                ? default(decimal)
                : GetBalanceSetting(email).GetValue(_registryProvider);
        }

        /// <summary>
        /// Takes a non-nullable decimal, so this method never writes null. Blank emails are
        /// ignored.
        /// </summary>
        public void SetBalance(string email, decimal balance)
        {
            if (!email.IsNullOrWhiteSpace())
            {
                GetBalanceSetting(email).SetValue(_registryProvider, balance);
            }
        }

        private RegistrySetting<decimal?> GetBalanceSetting(string email)
        {
            return _balanceSettings.GetOrAdd(email, _ => new RegistrySetting<decimal?>($"Balance_{email}"));
        }

        /// <summary>
        /// The setting's default is string.Empty, and NullIfEmpty is applied to the value read. An
        /// empty path is therefore reported to callers as null.
        /// </summary>
        public string GetDraftItemPath(string id)
        {
            return GetDraftItemPathSetting(id)
                .GetValue(_registryProvider)
                ?.NullIfEmpty();
        }

        /// <summary>
        /// Passes the path to SetValue as it is. Removal goes through DeleteDraftItemPath instead.
        /// </summary>
        public void SetDraftItemPath(string id, string path)
        {
            GetDraftItemPathSetting(id)
                .SetValue(_registryProvider, path);
        }

        /// <summary>
        /// Calls SetValueOrRemove with the remove flag true, so the value is removed instead of
        /// written. The cached setting object stays in _draftItemPathSettings.
        /// </summary>
        public void DeleteDraftItemPath(string id)
        {
            GetDraftItemPathSetting(id)
                .SetValueOrRemove(_registryProvider, null, true);
        }

        /// <summary>
        /// Lists all values under the settings key and deletes each one whose name starts with
        /// DraftPath_, ignoring every delete result. If listing fails, nothing is deleted and no
        /// error is reported.
        /// </summary>
        public void CleanDraftItemPaths()
        {
            var registryRecords = _registryProvider.TryGetValues(RegistryTokens.RegistrySettingsKey);
            if (registryRecords.IsFaulted)
            {
                return;
            }

            registryRecords.Value
                .Where(record => record.Key.StartsWith(DraftItemPathSettingsPrefix, StringComparison.Ordinal))
                .ForEach(record => _registryProvider.TryDeleteValueHKCU(RegistryTokens.RegistrySettingsKey, record.Key));
        }

        /// <summary>
        /// The value name is DraftPath_ plus the id, e.g. "DraftPath_17". There is no blank check
        /// here, unlike the tab and email accessors. A null id reaches
        /// ConcurrentDictionary.GetOrAdd, which throws ArgumentNullException for a null key.
        /// </summary>
        private RegistrySetting<string> GetDraftItemPathSetting(string id)
        {
            return _draftItemPathSettings.GetOrAdd(id, _ => new RegistrySetting<string>($"{DraftItemPathSettingsPrefix}{id}", string.Empty));
        }

        /// <summary>
        /// Mirrors the draft path methods, using the DraftPathA_ prefix and a separate cache. Admin
        /// and user draft paths for the same id are therefore independent values.
        /// </summary>
        public string GetAdminDraftItemPath(string id)
        {
            return GetAdminDraftItemPathSetting(id)
                .GetValue(_registryProvider)
                ?.NullIfEmpty();
        }

        public void SetAdminDraftItemPath(string id, string path)
        {
            GetAdminDraftItemPathSetting(id)
                .SetValue(_registryProvider, path);
        }

        public void DeleteAdminDraftItemPath(string id)
        {
            GetAdminDraftItemPathSetting(id)
                .SetValueOrRemove(_registryProvider, null, true);
        }

        /// <summary>
        /// Deletes only names starting with DraftPathA_, so user draft paths survive this cleanup.
        /// A failed listing deletes nothing.
        /// </summary>
        public void CleanAdminDraftItemPaths()
        {
            var registryRecords = _registryProvider.TryGetValues(RegistryTokens.RegistrySettingsKey);
            if (registryRecords.IsFaulted)
            {
                return;
            }

            registryRecords.Value
                .Where(record => record.Key.StartsWith(AdminDraftItemPathSettingsPrefix, StringComparison.Ordinal))
                .ForEach(record => _registryProvider.TryDeleteValueHKCU(RegistryTokens.RegistrySettingsKey, record.Key));
        }

        private RegistrySetting<string> GetAdminDraftItemPathSetting(string id)
        {
            return _adminDraftItemPathSettings.GetOrAdd(id, _ => new RegistrySetting<string>($"{AdminDraftItemPathSettingsPrefix}{id}", string.Empty));
        }

        /// <summary>
        /// Both a missing value and empty text give null. Any other text is converted by the
        /// enum-name lookup below.
        /// </summary>
        public ItemDownloadState? GetItemDownloadState(string id)
        {
            var stateRecord = GetItemDownloadStateSetting(id).GetValue(_registryProvider);
            if (stateRecord == null)
            {
                return default;
            }

            var stateString = stateRecord.NullIfEmpty();
            if (stateString == null)
            {
                return default;
            }

            // Text that names no ItemDownloadState member is reported as Failed, not null, so an
            // unknown or corrupted state counts as a failed download.
            return stateString.ToEnum(ItemDownloadState.Failed);
        }

        /// <summary>
        /// The state is written on every call, even when the same state is already stored.
        /// </summary>
        public void SetItemDownloadState(string id, ItemDownloadState state)
        {
            // States are stored by enum name, not number, so renaming a member turns saved states
            // into Failed on the next read.
            GetItemDownloadStateSetting(id).SetValue(_registryProvider, state.ToString());
        }

        /// <summary>
        /// The value name is State_ plus the id, with string.Empty as the default. These per-item
        /// settings are the only ones that pass the third constructor argument, true.
        /// </summary>
        private RegistrySetting<string> GetItemDownloadStateSetting(string id)
        {
            return _itemDownloadStateSettings.GetOrAdd(id, _ => new RegistrySetting<string>($"{ItemDownloadStateSettingsPrefix}{id}", string.Empty, true));
        }

        /// <summary>
        /// Deletes every value whose name starts with State_, using the same listing and silent
        /// failure as the draft path cleanups. The cached settings in _itemDownloadStateSettings
        /// remain.
        /// </summary>
        public void CleanItemDownloadStates()
        {
            var registryRecords = _registryProvider.TryGetValues(RegistryTokens.RegistrySettingsKey);
            if (registryRecords.IsFaulted)
            {
                return;
            }

            registryRecords.Value
                .Where(record => record.Key.StartsWith(ItemDownloadStateSettingsPrefix, StringComparison.Ordinal))
                .ForEach(record => _registryProvider.TryDeleteValueHKCU(RegistryTokens.RegistrySettingsKey, record.Key));
        }

        /// <summary>
        /// The getter passes the stored text to CultureInfo.GetCultureInfo, which returns a cached
        /// read-only instance. It throws CultureNotFoundException for a name it does not know, so
        /// an unknown stored code fails on read instead of falling back.
        /// </summary>
        public CultureInfo Locale
        {
            get => CultureInfo.GetCultureInfo(_localeSetting.GetValue(_registryProvider));
            set
            {
                // Only the two-letter language is stored, so "en-GB" is saved as "en". The write
                // is skipped when the cached value already equals it ignoring case, which avoids a
                // registry write on every assignment. A null value removes the setting.
                if (!_localeSetting.IsInitialized || !_localeSetting.Value.IsEqualsIgnoreCase(value?.TwoLetterISOLanguageName))
                {
                    _localeSetting.SetValueOrRemove(_registryProvider, value?.TwoLetterISOLanguageName, value == null);
                }
            }
        }
    }
}
