/*
 * Holds the application's fixed settings as static readonly fields: display and folder names,
 * feature flags, server address lists, size and length limits, timing intervals and two color
 * palettes. Static field initializers run in textual order, so each field built by interpolation
 * from another (LogFileName, CommandPrefix, RegistrySettingsSubKey) needs its source declared
 * above it. The palettes are filled through two private helpers that wrap PaletteColor's internal
 * factories, and each reduced-palette cell lists the full-palette indexes it groups.
 * RegistryTokens reads RegistrySettingsSubKey and RegistryUrlProtocolKey from here to build its
 * registry paths.
 */
using System.Security.Cryptography;

namespace Library.Common
{
    public static class ConfigurationTokens
    {
        /// <summary>
        /// These are static readonly rather than const, so each value is set once at type
        /// initialization and read at run time instead of being copied into calling code at compile
        /// time.
        /// </summary>
        public static readonly string ApplicationKey = "Hamster";
        public static readonly string ApplicationName = "3D Hamster";
        /// <summary>
        /// The temp and local app data folder names hold the same value but are independent fields.
        /// </summary>
        public static readonly string LocalTempFolderName = "telroRo";
        public static readonly string LocalAppDataFolderName = "telroRo";
        public static readonly string RegistryApplicationName = "3D Hamster";
        public static readonly string RegistryUrlProtocolKey = "Hamster";
        public static readonly string ScriptFolder = "Hms3D";
        public static readonly bool IsRegisterAllowed = true;
        public static readonly bool IsUseServerLinkForItems = false;
        public static readonly bool IsUseServerLinkForCollections = false;
        public static readonly string LogoUri = "Assets/logo-144-white.png";
        public static readonly string LoadingGifUri = "Assets/logo-loading.gif";
        public static readonly string SplashScreenUri = "Assets/LogoForSplash.png";
        /// <summary>
        /// Readonly fixes only the array reference; the elements stay writable and are shared by
        /// every reader in the process.
        /// </summary>
        public static readonly string[] BaseUrls = new string[] { "https://assets-hub.example/", "https://reserve2.assets-hub.example/", "https://model-mirror.example/", "https://reserve.assets-hub.example/", "https://reserve.model-mirror.example/" };
        public static readonly string[] BaseNewsUrls = new string[] { "https://news.assets-hub.example/", "https://news.model-mirror.example/" };
        public static readonly string SiteUrl = "https://assets-site.example/";
        public static readonly bool IsRetailArticleVisible = false;
        public static readonly bool IsSearchItemsByImageVisible = true;
        public static readonly bool IsExportCollectionLinkToSiteVisible = true;
        public static readonly bool IsExportCollectionRetailArticleVisible = false;
        public static readonly PaymentCurrency PaymentCurrency = PaymentCurrency.Rubbles;
        public static readonly string SupportEmail = "support@assets-hub.example";
        public static readonly string SupportEmailMailtoUrl = "mailto:support@assets-hub.example";
        public static readonly string VkLink = "vk.com/assetshub";
        /// <summary>
        /// Like the support address above, this is stored twice, once bare for display and once as
        /// a full URL, so the two must be edited together.
        /// </summary>
        public static readonly string VkLinkUrl = "https://vk.com/assetshub";
        public static readonly string ForcedLanguage = "";
        public static readonly string[] AllowedCulturesStartsWith = new string[] { "en", "ru" };
        public static readonly string TestGroup = "";
        public static readonly int LogFileMaxSizeMb = 20;
        /// <summary>
        /// The doubled braces survive interpolation as a format slot, giving "telroRo-{0}.log" to
        /// be filled later with string.Format.
        /// </summary>
        public static readonly string LogFileName = $"{LocalAppDataFolderName}-{{0}}.log";
        /// <summary>
        /// RegistryUrlProtocolKey followed by a colon, the scheme prefix of URLs for the protocol
        /// that RegistryTokens registers.
        /// </summary>
        public static readonly string CommandPrefix = $"{RegistryUrlProtocolKey}:";
        /// <summary>
        /// The escaped backslash yields one separator, giving SOFTWARE, a backslash, then
        /// RegistryApplicationName; RegistryTokens prefixes this with the HKEY_CURRENT_USER root.
        /// </summary>
        public static readonly string RegistrySettingsSubKey = $"SOFTWARE\\{RegistryApplicationName}";
        public static readonly string TranslateCollectionNamePrefix = "CollectionName_";
        public static readonly string DragItemIdFormat = "ItemId";
        public static readonly string DragImageIdFormat = "ImageItemId";
        /// <summary>
        /// Together with the height below, this gives a 1020 by 660 main window during onboarding.
        /// </summary>
        public static readonly int MainWindowWidthOnOnboarding = 1020;
        public static readonly int MainWindowHeightOnOnboarding = 660;
        public static readonly int CollectionItemsCountLimit = 1000;
        public static readonly int TotalDropsThresholdForUnLimit = 4999;
        public static readonly int MaxUploadedImages = 12;
        public static readonly int ItemNameMustBeAtLeast = 3;
        public static readonly int ItemNameMustBeNoMore = 128;
        public static readonly int ItemTagsMustBeNoMore = 2048;
        public static readonly int ItemMaterialsMustBeNoMore = 3;
        public static readonly int ItemVendorNameMustBeAtLeast = 3;
        public static readonly int ItemCategoryNameMustBeAtLeast = 3;
        public static readonly int ItemDescriptionMustBeNoMore = 2048;
        public static readonly int ShowTrialEndedDialogInDays = 7;
        public static readonly int OnboardingCollectionId = 236401;
        public static readonly int[] VendorKnownFilterExcludedIds = new int[] { 1, 68, 290 };

        public static readonly string ApiKey = "YOUR_API_KEY";
        public static readonly bool IsFilterByFormVisible = true;
        public static readonly bool IsFilterByMaterialVisible = true;
        public static readonly int ApiTimeoutInSeconds = 180;
        /// <summary>
        /// A count rather than a duration; PingServerTimeoutInSeconds holds the seconds for each
        /// attempt.
        /// </summary>
        public static readonly int PingServerAttempts = 2;
        public static readonly int PingServerTimeoutInSeconds = 15;
        /// <summary>
        /// Three check intervals: the regular one at 30 seconds and two shorter 15-second ones
        /// whose names tie them to a drop and to an action.
        /// </summary>
        public static readonly int ConnectionCheckIntervalInSeconds = 30;
        public static readonly int ConnectionCheckIntervalOnDropInSeconds = 15;
        public static readonly int ConnectionCheckIntervalInSecondsOnAction = 15;
        public static readonly int RecheckEmailConfirmedIntervalInSeconds = 60;
        /// <summary>
        /// Three download limits: 10 per minute by its name, and two daily figures, 20 as a minimum
        /// and 50 for an initial subscription.
        /// </summary>
        public static readonly int DownloadingLimitInMinute = 10;
        public static readonly int MinDailyDownloadingLimit = 20;
        public static readonly int DailyDownloadingLimitOnInitialSubscription = 50;
        /// <summary>
        /// Offsets for placing the next-item dialog, 50 at the top and left and 10 at the right and
        /// bottom.
        /// </summary>
        public static readonly int ShowNextItemDialogTopOffset = 50;
        public static readonly int ShowNextItemDialogLeftOffset = 50;
        public static readonly int ShowNextItemDialogRightOffset = 10;
        public static readonly int ShowNextItemDialogBottomOffset = 10;
        
        public static readonly string UsedDropsAmplitudeFiledName = "UsedDrops";
        public static readonly string TotalUsedDropsAmplitudeFiledName = "TotalUsedDrops";
        public static readonly string TotalSessionCountAmplitudeFiledName = "TotalSessionCount";

        public static readonly string FixedCollectionNameHistory = "History";
        public static readonly string FixedCollectionNameFavorites = "Favorites";
        
        /// <summary>
        /// A 14 by 5 rectangular grid whose cells are numbered row-major by the last Rgb argument,
        /// index = row * 5 + column: row 2, column 3 gives 13, the blue (20, 0, 196). Indexes run
        /// from 0 to 65; a rectangular array needs equal row lengths, so the last row holds 65 and
        /// four nulls, and readers must skip null cells. Only 64 (40, 40, 40) and 65 (1, 1, 1) are
        /// built with a border.
        /// </summary>
        public static readonly PaletteColor[,] FullPaletteColors = new PaletteColor[,]
        {
            {
                Rgb(204, 243, 252, 0),
                Rgb(115, 220, 244, 1),
                Rgb(35, 197, 235, 2),
                Rgb(0, 151, 186, 3),
                Rgb(0, 88, 109, 4)
            },
            {
                Rgb(172, 202, 255, 5),
                Rgb(118, 164, 244, 6),
                Rgb(37, 110, 235, 7),
                Rgb(0, 69, 188, 8),
                Rgb(0, 41, 111, 9)
            },
            {
                Rgb(193, 185, 252, 10),
                Rgb(114, 96, 245, 11),
                Rgb(43, 17, 235, 12),
                Rgb(20, 0, 196, 13),
                Rgb(11, 0, 93, 14)
            },
            {
                Rgb(215, 185, 252, 15),
                Rgb(163, 96, 245, 16),
                Rgb(115, 17, 235, 17),
                Rgb(76, 0, 169, 18),
                Rgb(42, 0, 93, 19)
            },
            {
                Rgb(232, 198, 219, 20),
                Rgb(208, 127, 177, 21),
                Rgb(193, 53, 139, 22),
                Rgb(141, 22, 95, 23),
                Rgb(79, 8, 52, 24)
            },
            {
                Rgb(240, 206, 206, 25),
                Rgb(219, 131, 139, 26),
                Rgb(207, 54, 67, 27),
                Rgb(162, 15, 28, 28),
                Rgb(97, 3, 12, 29)
            },
            {
                Rgb(244, 213, 204, 30),
                Rgb(227, 148, 125, 31),
                Rgb(219, 83, 43, 32),
                Rgb(174, 43, 5, 33),
                Rgb(102, 23, 0, 34)
            },
            {
                Rgb(249, 231, 203, 35),
                Rgb(238, 191, 118, 36),
                Rgb(234, 155, 32, 37),
                Rgb(182, 111, 0, 38),
                Rgb(106, 64, 0, 39)
            },
            {
                Rgb(254, 246, 213, 40),
                Rgb(245, 221, 125, 41),
                Rgb(235, 198, 45, 42),
                Rgb(196, 157, 0, 43),
                Rgb(118, 95, 0, 44)
            },
            {
                Rgb(249, 247, 212, 45),
                Rgb(236, 230, 129, 46),
                Rgb(230, 220, 44, 47),
                Rgb(190, 180, 0, 48),
                Rgb(113, 107, 0, 49)
            },
            {
                Rgb(224, 233, 202, 50),
                Rgb(186, 208, 131, 51),
                Rgb(153, 192, 58, 52),
                Rgb(109, 143, 24, 53),
                Rgb(61, 83, 9, 54)
            },
            {
                Rgb(182, 233, 206, 55),
                Rgb(73, 197, 131, 56),
                Rgb(9, 147, 74, 57),
                Rgb(21, 119, 67, 58),
                Rgb(6, 80, 41, 59)
            },
            {
                Rgb(255, 255, 255, 60),
                Rgb(220, 220, 220, 61),
                Rgb(192, 192, 192, 62),
                Rgb(128, 128, 128, 63),
                RgbWithBorder(40, 40, 40, 64)
            },
            {
                RgbWithBorder(1, 1, 1, 65),
                null,
                null,
                null,
                null
            }
        };

        /// <summary>
        /// A 3 by 5 grid with no empty cells; each color lists the full-palette indexes it groups,
        /// and checked cell by cell every index from 0 to 65 appears in exactly one cell. For
        /// example the cell (119, 62, 0) lists only 39, whose full color is (106, 64, 0), so a
        /// reduced cell has its own RGB rather than a copy. Index 65 keeps its bordered (1, 1, 1)
        /// here too.
        /// </summary>
        public static readonly PaletteColor[,] ReducedPaletteColors = new PaletteColor[,]
{
            {
                Rgb(0, 221, 245, 0, 1, 2, 3, 4, 5, 6),
                Rgb(16, 0, 201, 7, 8, 9, 12, 13, 14),
                Rgb(99, 6, 175, 10, 11, 15, 16, 17, 18, 19),
                Rgb(232, 128, 180, 20, 21, 25, 26),
                Rgb(193, 53, 139, 22, 23, 24, 27)
            },
            {
                Rgb(190, 6, 22, 28, 29, 33, 34),
                Rgb(119, 62, 0, 39),
                Rgb(238, 140, 0, 31, 32, 36, 37, 38),
                Rgb(255, 232, 203, 30, 35, 40, 45, 50),
                Rgb(237, 215, 0, 41, 42, 43, 44, 46, 47, 48, 49)
            },
            {
                Rgb(135, 193, 35, 51, 52, 53, 54),
                Rgb(0, 79, 33, 55, 56, 57, 58, 59),
                Rgb(129, 129, 129, 61, 62, 63, 64),
                Rgb(255, 255, 255, 60),
                RgbWithBorder(1, 1, 1, 65)
            }
};

        /// <summary>
        /// Params collects the trailing numbers into an array, so Rgb(0, 221, 245, 0, 1, 2) passes
        /// the array {0, 1, 2}; the color is built without a border.
        /// </summary>
        static PaletteColor Rgb(byte red, byte green, byte blue, params int[] indexes)
        {
            return PaletteColor.FromRgb(red, green, blue, indexes);
        }

        /// <summary>
        /// Same as Rgb but goes through the factory that sets IsNeedBorder to true.
        /// </summary>
        static PaletteColor RgbWithBorder(byte red, byte green, byte blue, params int[] indexes)
        {
            return PaletteColor.FromRgbWithBorder(red, green, blue, indexes);
        }
    }
}
