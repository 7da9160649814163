/*
 * Builds the program's whole object graph by hand in one constructor. Each object is created
 * before the objects that take it and is then shared as a single instance. The order of the layers
 * is file system, settings and logging; the server address, API client and network check; the
 * remote services; the SQLite database and the providers on top of it; user, subscription, filters
 * and selection; downloading; and finally news and updates. After construction, StartAsync sets
 * the cache folder, hooks the handlers, initializes the database and loads the caches, and it
 * returns the first failure.
 */
using GalaSoft.MvvmLight.Messaging;
using Library.Analytics.Google;
using Library.Analytics.Impl.Amplitude;
using Library.Analytics.Impl.Amplitude.Providers;
using Library.Analytics.Providers;
using Library.Api;
using Library.Api.BaseUrl;
using Library.Api.Images;
using Library.Api.ItemDownloaderApi;
using Library.Api.Ping;
using Library.Archives;
using Library.Data.CacheFolderProvider;
using Library.Data.Database;
using Library.Data.ImageValidator;
using Library.Data.Providers.Categories;
using Library.Data.Providers.Collections;
using Library.Data.Providers.ItemPath;
using Library.Data.Providers.Items;
using Library.Data.Providers.UserGroups;
using Library.Data.Providers.Vendors;
using Library.Data.Repository.Categories;
using Library.Data.Repository.Collections;
using Library.Data.Repository.Items;
using Library.Data.Repository.Vendors;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.Identity;
using Library.Infrastructure.IO;
using Library.Infrastructure.Network;
using Library.Infrastructure.OperationSystem;
using Library.Logic.ApplicationMode;
using Library.Logic.Complaints;
using Library.Logic.DownloadQueue;
using Library.Logic.ExceptionHandler;
using Library.Logic.Filters.Impl;
using Library.Logic.FormFilter;
using Library.Logic.HashSumChecker;
using Library.Logic.ItemsApplicationModeApplyer;
using Library.Logic.ItemsCustomDownloader;
using Library.Logic.ItemsFilterApplyer;
using Library.Logic.ItemsSelector;
using Library.Logic.LimitHelpers;
using Library.Logic.MaterialFilter;
using Library.Logic.Network;
using Library.Logic.News;
using Library.Logic.ShellExecutor;
using Library.Logic.Subscriptions;
using Library.Logic.UpdateProviders;
using Library.Logic.Updater;
using Library.Logic.Updater.Builders;
using Library.Logic.Updater.Checkers;
using Library.Logic.Users;
using Library.Logic.VendorFilter;
using Library.OS.Registry;
using Library.Services.ApplicationInfo;
using Library.Services.Categories;
using Library.Services.Collections;
using Library.Services.CryptHelper;
using Library.Services.GptFeatures;
using Library.Services.Items;
using Library.Services.Network;
using Library.Services.News;
using Library.Services.PersonalItems;
using Library.Services.Vendors;
using Library.Wpf.PartedText.Builders;

namespace Library.Example;

/// <summary>
/// The program's joining of the parts: every class created once, the way the desktop program joins
/// them, on the catalogue server at the given address. The example and the tests that run jobs
/// through several parts use this one joining.
/// </summary>
public sealed class Composition
{
    /// <summary>
    /// Every part is a public readonly field, so callers reach the same instances the graph uses.
    /// Fields with initializers are created before the constructor body runs, which is why the body
    /// can pass them on.
    /// </summary>
    public readonly DirectoryProvider Directories = new();
    public readonly PathProvider Paths;
    public readonly FileProvider Files;
    public readonly RegistryProvider Registry = new();
    public readonly Logic.RegistrySettingsProvider.RegistrySettingsProvider Settings;
    public readonly GoogleTracker Tracker = new();
    public readonly Logic.Logger.Logger Logger;
    public readonly ExceptionHandler ExceptionHandler;
    public readonly ApplicationInfoProvider ApplicationInfo = new(new EntryAssemblyProvider());
    public readonly AmplitudeTrackerOld Amplitude;

    public readonly BaseUrlProvider BaseUrl;
    public readonly BaseNewsUrlProvider BaseNewsUrl;
    public readonly LibraryApiClient Api;
    public readonly ImageApi ImageApi;
    /// <summary>
    /// This single network check service is handed to every remote service and to the update
    /// checker. They all share one cached connection state and one set of state-change events.
    /// </summary>
    public readonly NetworkCheckService Network;

    public readonly ItemsService ItemsService;
    public readonly PersonalItemsService PersonalItemsService;
    public readonly CategoriesService CategoriesService;
    public readonly VendorsService VendorsService;
    public readonly CollectionsService CollectionsService;
    public readonly GptFeaturesService GptFeaturesService;

    /// <summary>
    /// Created with no folder. The folder is set only in StartAsync, so the providers that take it
    /// should not be used for cache paths before that call.
    /// </summary>
    public readonly CacheFolderProvider CacheFolder = new();
    public readonly SqliteDatabase Database;
    public readonly ItemPathProvider ItemPaths;
    public readonly VendorsProvider Vendors;
    public readonly CategoriesProvider Categories;
    public readonly ItemsProvider Items;
    public readonly CollectionsProvider Collections;
    public readonly UserGroupsProvider UserGroups;
    public readonly UpdateProvidersService Update;

    public readonly UserProvider User;
    public readonly SubscriptionProvider Subscription;
    /// <summary>
    /// These filters and the mode need no dependencies and are created in their initializers.
    /// Vendor and Query need providers and services, so they are built in the constructor.
    /// </summary>
    public readonly ApplicationModeProvider Mode = new();
    public readonly FilterByFree Free = new();
    public readonly FilterByPaid Paid = new();
    public readonly FilterByPro Pro = new();
    public readonly FilterByOwned Owned = new();
    public readonly FilterByGrade Grade = new();
    public readonly FilterByAuthor Author = new();
    public readonly FilterByPersonal Personal = new();
    public readonly FilterByPurchased Purchased = new();
    public readonly FilterByDownloaded Downloaded = new();
    public readonly FilterByHasWebsite HasWebsite = new();
    public readonly FilterByVendorKnown VendorKnown = new();
    public readonly FilterByTrianglesNumber Triangles = new();
    public readonly FilterByForm Form = new();
    public readonly FilterByMaterial Material = new();
    public readonly FilterByVendor Vendor;
    public readonly FilterByItemsQuery Query;
    public readonly ItemsSelector Selector;
    public readonly Logic.CategoriesSelector.CategoriesSelector CategoriesSelector;

    public readonly SevenZipArchiveExtractor Archives;
    public readonly DownloadTimeLimitHelper TimeLimit = new();
    public readonly DownloadTotalLimitHelper TotalLimit;
    /// <summary>
    /// Built in the constructor, because it needs most of the download parts created before it.
    /// </summary>
    public readonly DownloadTaskQueue Queue;
    public readonly ItemsCustomDownloader Downloader;
    public readonly Logic.ItemArchiveReader.ItemArchiveReader ArchiveReader;
    public readonly Logic.CacheFileProvider.CacheFileProvider CacheFiles;
    public readonly Logic.ItemVersionHandler.ItemVersionHandler VersionHandler;
    public readonly Logic.PersonalItemActiveHandler.PersonalItemActiveHandler PersonalItemActive;

    public readonly NewsProvider News;
    public readonly ComplaintProvider Complaints;
    public readonly UpdateChecker UpdateChecker;
    public readonly UpdateProvider Updater;

    /// <param name="serverUrl">The catalogue server's base address (the stand-in server's on this machine).</param>
    /// <param name="itemDownloaderApi">The archive downloader; the program's own by default.</param>
    public Composition(string serverUrl, IItemDownloaderApi itemDownloaderApi = null)
    {
        // Paths and Files share the one DirectoryProvider, and Settings, Logger and Amplitude are
        // then built on them.
        Paths = new PathProvider(Directories);
        Files = new FileProvider(Directories);
        Settings = new Logic.RegistrySettingsProvider.RegistrySettingsProvider(Paths, Registry);
        Logger = new Logic.Logger.Logger(Files, Paths, Tracker, Directories);
        ExceptionHandler = new ExceptionHandler(Logger);
        // The UTM parameters provider is not kept in a field. It is shared by the analytics
        // tracker here and by the news provider near the end.
        var utm = new UtmParametersProvider(Paths, Registry);
        Amplitude = new AmplitudeTrackerOld(Files, Paths, new OsInfoProvider(), new IdentityProvider(new HardwareParametersProvider()),
            new SettingsLanguageProvider(Settings), utm, ApplicationInfo);

        // The single server address is the only candidate for both the base URL and the news base
        // URL providers, and both get the same ping API instance.
        var addresses = new[] { serverUrl };
        var pingApi = new PingApi();
        BaseUrl = new BaseUrlProvider(pingApi, addresses);
        BaseNewsUrl = new BaseNewsUrlProvider(pingApi, addresses);
        // The API client and the image API share one request error handler.
        var errorHandler = new RequestErrorHandler();
        Api = new LibraryApiClient(BaseUrl, BaseNewsUrl, errorHandler);
        ImageApi = new ImageApi(BaseUrl, errorHandler);
        Network = new NetworkCheckService(new NetworkChecker(new Uri(new Uri(serverUrl), "generate_204")));

        // The crypt helper and the uploader are shared by the items and personal-items services,
        // which also share Network and ApplicationInfo.
        var cryptHelper = new CryptHelper();
        var uploader = new SimpleFileUploader(Files);
        ItemsService = new ItemsService(Api.ItemsApi, cryptHelper, Files, uploader, Network, ApplicationInfo);
        PersonalItemsService = new PersonalItemsService(cryptHelper, Files, Api.PersonalItemsApi, uploader, Network, ApplicationInfo);
        CategoriesService = new CategoriesService(Api.CategoriesApi, Network);
        VendorsService = new VendorsService(Api.VendorsApi, Network);
        CollectionsService = new CollectionsService(Api.CollectionsApi, Network);
        GptFeaturesService = new GptFeaturesService(Api.GptFeaturesApi, Network);

        // A single SqliteDatabase is shared by every repository built below. Its
        // InitializeDatabaseAsync runs only in StartAsync.
        Database = new SqliteDatabase(Paths, Files, Directories);
        var validator = new ImageValidator(Files);
        ItemPaths = new ItemPathProvider(Files, Paths, Directories, CacheFolder);
        // The order follows the constructor arguments: Vendors and Categories come before Items,
        // which takes both, and Items and CollectionsService come before Collections.
        Vendors = new VendorsProvider(Logger, new VendorsRepository(Database));
        Categories = new CategoriesProvider(Logger, ImageApi, Files, Paths, validator, Directories, CacheFolder, new CategoriesRepository(Database));
        Items = new ItemsProvider(Logger, ImageApi, Files, Paths, validator, new ItemsRepository(Database), Vendors, ItemPaths, Directories, Categories, CacheFolder);
        Collections = new CollectionsProvider(Logger, Items, CollectionsService, new CollectionsRepository(Database));
        UserGroups = new UserGroupsProvider(Api.UserGroupsApi);
        // Update pairs each remote service with its provider, plus the database and settings.
        // StartAsync calls InitializeAllAsync on it, and VersionHandler and PersonalItemActive
        // hold it too.
        Update = new UpdateProvidersService(Database, ItemsService, Items, VendorsService, Vendors, CategoriesService, Categories,
            CollectionsService, UserGroups, Collections, PersonalItemsService, Settings);

        User = new UserProvider(Api.UsersApi, Settings);
        Subscription = new SubscriptionProvider(Api.ItemsApi, Api.TariffsApi, User, Api.PurchasesApi, Api.SubscriptionsApi, Settings);
        // The mode applyer feeds the filter applyer, and the Selector built below combines that
        // with the form, vendor, material and query filters.
        var modeApplyer = new ItemsApplicationModeApplyer(Subscription, Mode);
        var filterApplyer = new ItemsFilterApplyer(Pro, Paid, Free, Owned, Grade, Author, Personal, Purchased,
            Downloaded, HasWebsite, VendorKnown, Subscription, Triangles, modeApplyer);
        Vendor = new FilterByVendor(Items, Vendors, Collections, Settings);
        Query = new FilterByItemsQuery(ItemsService, Items);
        // The Selector reads Settings and Mode as well as the filters, so it depends on the state
        // those hold at the time of each call.
        Selector = new ItemsSelector(Form, Vendor, Items, Material, Categories, Query, filterApplyer, Collections, Mode, Settings);
        CategoriesSelector = new Logic.CategoriesSelector.CategoriesSelector(Query);

        // A single extractor serves both the download queue and the archive reader.
        Archives = new SevenZipArchiveExtractor(Files, Paths, Directories);
        TotalLimit = new DownloadTotalLimitHelper(User, Subscription, Settings);
        // This downloader is always built. The Queue uses the itemDownloaderApi argument when one
        // is given and this one otherwise, but Downloader always receives this one.
        var itemDownloader = new ItemDownloaderApi(new SimpleFileDownloader(Files, Paths, Directories));
        Queue = new DownloadTaskQueue(Files, Paths, ItemsService, PersonalItemsService, User, Items, Tracker, new HashSumChecker(Files),
            ItemPaths, Archives, Directories, itemDownloaderApi ?? itemDownloader, TimeLimit, TotalLimit);
        // Downloader also takes the Queue, so the Queue must be created first.
        Downloader = new ItemsCustomDownloader(ImageApi, Files, ItemsService, User, Paths, Vendors, Directories, itemDownloader, Queue);
        ArchiveReader = new Logic.ItemArchiveReader.ItemArchiveReader(Paths, Archives);
        CacheFiles = new Logic.CacheFileProvider.CacheFileProvider(Files, Paths, Directories, CacheFolder);
        // Messenger.Default is the MvvmLight process-wide static messenger, so this handler is
        // wired to a messenger shared beyond this composition.
        VersionHandler = new Logic.ItemVersionHandler.ItemVersionHandler(Messenger.Default, Items, Queue, Update);
        PersonalItemActive = new Logic.PersonalItemActiveHandler.PersonalItemActiveHandler(Items, Subscription, Update);

        // The news service is created here only, not kept in a field, and uses the same Network,
        // UTM provider and news base URL as the rest of the graph.
        News = new NewsProvider(new NewsService(Api.NewsApi, Network), User, new PartedTextBuilder(), BaseNewsUrl, utm, Settings);
        Complaints = new ComplaintProvider(User, Api.ComplaintsApi);
        // The update checker uses the same BaseUrl and Network as the services, and reports
        // through the shared ExceptionHandler.
        UpdateChecker = new UpdateChecker(Api.UpdateApi, BaseUrl, new UpdateInfoBuilder(new VersionInfoBuilder()), Network, ExceptionHandler);
        Updater = new UpdateProvider(Database, Paths, Tracker, new ShellExecutor(), new FileDownloader(Files), Amplitude, ExceptionHandler, ApplicationInfo);
    }

    /// <summary>
    /// What the program does at start: the cache folder from the settings (the app-data folder by
    /// default), the handlers hooked, the database opened and the caches loaded from it.
    /// </summary>
    public async Task<TryResult> StartAsync()
    {
        // If Settings.LibraryPath fails IsSignificant, the cache folder becomes "Library" under
        // the path GetLocalAppDataWithFolderPath returns.
        var libraryPath = Settings.LibraryPath.IsSignificant() ? Settings.LibraryPath : Paths.Combine(Paths.GetLocalAppDataWithFolderPath(), "Library");
        await CacheFolder.SetFolderAsync(libraryPath).ConfigureAwait(false);
        // Both hooks run before the database step, so they are in place even when that step fails.
        VersionHandler.HookEvents();
        PersonalItemActive.HookEvents();
        var database = await Database.InitializeDatabaseAsync().ConfigureAwait(false);
        // A faulted database result is returned as is and the caches are not loaded. Otherwise the
        // result of InitializeAllAsync becomes the result of the start.
        return database.IsFaulted ? database : await Update.InitializeAllAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// The interface language, as the program's settings keep it, for the analytics.
    /// </summary>
    private sealed class SettingsLanguageProvider(Logic.RegistrySettingsProvider.IRegistrySettingsProvider settings) : ILanguageProvider
    {
        /// <summary>
        /// Takes the two-letter ISO language code of the stored locale, for example "en" for en-US.
        /// </summary>
        public string GetLanguage() => settings.Locale.TwoLetterISOLanguageName;
    }
}
