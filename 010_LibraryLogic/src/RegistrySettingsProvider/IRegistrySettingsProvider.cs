/*
 * Settings contract in four regions: system resets with a TryResult read of public RegistryRecord
 * entries, public flags and values, values remembered on the public side, and keyed getters and
 * setters by tab name, email or id. Most members are get/set pairs, with three read-only flags.
 * Nullable types mark values that may be unset. No change events are declared, so callers have to
 * read a property again to see a new value.
 */
using System;
using System.Globalization;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Logic.Comparers.Models;
using Library.Logic.Comparers.Vendors;
using Library.Logic.Enums;
using Library.OS.Registry;

namespace Library.Logic.RegistrySettingsProvider
{
    public interface IRegistrySettingsProvider
    {
        #region Системные параметры

        /// <summary>
        /// Both resets take no arguments and return void, so the signature reports neither success
        /// nor failure.
        /// </summary>
        void ResetInstallPath();
        void ResetUrlProtocol();
        TryResult<RegistryRecord[]> GetAllPublicRecords();

        #endregion

        #region Публичные параметры

        /// <summary>
        /// These three flags are read-only here, so callers cannot set them through this interface,
        /// unlike the properties that follow.
        /// </summary>
        bool IsFirstStart { get; }
        bool IsAnalyticsEnabled { get; }
        bool IsFirstDetectedBadMaxVersion { get; }

        bool IsAppRestarted { get; set; }
        bool IsShowInstalledUpdate { get; set; }
        bool IsDontShowDropHint { get; set; }
        bool IsDontShowTopmost { get; set; }
        bool IsDontShowOnboarding { get; set; }
        bool IsDontShowUploadItemHint { get; set; }
        bool IsTopmostEnabled { get; set; }
        string LibraryPath { get; set; }
        string ModelSearchDirectory { get; set; }
        string ImagesSearchDirectory { get; set; }
        bool IsUploadImagesOnUploadDrafts { get; set; }
        bool IsUploadPropertiesOnUploadDrafts { get; set; }
        string SearchDraftArchivesDirectory { get; set; }
        string SearchDraftArchivesExternalAuthorLink { get; set; }
        string Email { get; set; }
        string LastSuccessEmail { get; set; }
        bool IsShowLargeImage { get; set; }
        bool IsShowAllVendors { get; set; }
        /// <summary>
        /// Other contracts here take a string token parameter, such as FilterItemsByQueryAsync and
        /// the IUpdateProvidersService update and delete calls.
        /// </summary>
        string Token { get; set; }
        int SwitchTo2DModeCount { get; set; }
        int UploaderSelectedVendor { get; set; }
        int UploaderSelectedCategory { get; set; }
        bool IsLastSubscriptionInitial { get; set; }
        /// <summary>
        /// This DateTime is non-nullable, so it cannot express an unset value, unlike the nullable
        /// LastAdminItemUpload properties below.
        /// </summary>
        DateTime InitialSubscriptionEndedDate { get; set; }
        bool IsShowMaxBadVersionWarningDisabled { get; set; }
        bool IsEmailConfirmed { get; set; }
        string Basket { get; set; }
        string SelectedTab { get; set; }
        bool IsUseRealWorld { get; set; }
        SortItemType SortItemType { get; set; }
        SortVendorType SortVendorType { get; set; }
        ShowMaterialType ShowMaterialType { get; set; }
        int CurrentDownloading { get; set; }
        int NavigationSize { get; set; }
        int CollectionsSize { get; set; }
        int MainWindowTop { get; set; }
        int MainWindowLeft { get; set; }
        int MainWindowWidth { get; set; }
        int MainWindowHeight { get; set; }
        bool IsMainWindowMaximized { get; set; }
        int ShowNextItemTop { get; set; }
        int ShowNextItemLeft { get; set; }
        int ActiveCollection { get; set; }
        bool IsDontShowOnSendToMaxDialog { get; set; }
        string LastCollectionExportDirectory { get; set; }
        /// <summary>
        /// These nullable upload fields let an unset value be stored as null; the materials field
        /// is an ItemMaterial array instead.
        /// </summary>
        int? LastAdminItemUploadPrice { get; set; }
        string LastAdminItemUploadTags { get; set; }
        string LastAdminItemUploadAuthor { get; set; }
        ItemForm? LastAdminItemUploadForm { get; set; }
        ItemRender? LastAdminItemUploadRender { get; set; }
        int? LastAdminItemUploadVendorId { get; set; }
        int? LastAdminItemUploadCategoryId { get; set; }
        ItemAccessStatus? LastAdminItemUploadAccessStatus { get; set; }
        ItemMaterial[] LastAdminItemUploadItemMaterials { get; set; }
        string LastParseDraftAuthor { get; set; }
        int? LastParseDraftCategoryId { get; set; }
        /// <summary>
        /// Remembered download-items options; they correspond to the pathToSave, guidAsFolderName,
        /// unpackArchives and overwrite parameters of DownloadItemsAsync.
        /// </summary>
        string LastDownloadItemsCsvFilePath { get; set; }
        string LastDownloadItemsFolderToSave { get; set; }
        bool LastDownloadItemsIsGuidAsFolderName { get; set; }
        bool LastDownloadItemsIsUnpackArchives { get; set; }
        bool LastDownloadItemsIsOverwriteDownloadedModels { get; set; }
        /// <summary>
        /// Remembered download-category options; LastDownloadCategoryOnlyTopPopular is a plain int,
        /// while DownloadCategoryAsync takes topPopular as int?.
        /// </summary>
        int LastDownloadCategoryCategoryId { get; set; }
        int[] LastDownloadCategoryVendorIds { get; set; }
        string LastDownloadCategoryFolderToSave { get; set; }
        int LastDownloadCategoryOnlyTopPopular { get; set; }
        bool LastDownloadCategoryIsGuidAsFolderName { get; set; }
        bool LastDownloadCategoryIsUnpackArchives { get; set; }
        bool LastDownloadCategoryIsOnlyWithAuthor { get; set; }
        bool LastDownloadCategoryIsOverwriteDownloadedModels { get; set; }
        bool LastDownloadCategoryIsOnlyWithoutAdditionalImages { get; set; }

        #endregion

        #region Параметры для запоминания на паблике

        int LastNewsIndex { get; set; }
        DateTime LastItemsUpdate { get; set; }
        string LastUserEmail { get; set; }
        string LastUserGroups { get; set; }
        CultureInfo Locale { get; set; }

        #endregion

        #region Параметры для запоминания на паблике по E-Mail

        /// <summary>
        /// Keyed accessors by tab name or email; the nullable getters can report a missing value,
        /// while GetOnModeration returns a plain int.
        /// </summary>
        int? GetTabLastCategory(string tabName);
        void SetTabLastCategory(string tabName, int? categoryId);
        int GetOnModeration(string email);
        void SetOnModeration(string email, int onModeration);
        decimal? GetBalance(string email);
        void SetBalance(string email, decimal balance);
        /// <summary>
        /// Draft paths and admin draft paths each have per-id get, set and delete, plus a
        /// parameterless call that cleans the whole group.
        /// </summary>
        string GetDraftItemPath(string id);
        void SetDraftItemPath(string id, string path);
        void DeleteDraftItemPath(string id);
        void CleanDraftItemPaths();
        string GetAdminDraftItemPath(string id);
        void SetAdminDraftItemPath(string id, string path);
        void DeleteAdminDraftItemPath(string id);
        void CleanAdminDraftItemPaths();
        /// <summary>
        /// Download states follow the same keyed pattern, with a nullable getter and a group clean
        /// but no per-id delete.
        /// </summary>
        ItemDownloadState? GetItemDownloadState(string id);
        void SetItemDownloadState(string id, ItemDownloadState state);
        void CleanItemDownloadStates();

        #endregion
    }
}
