using System.IO;
using System.Text;
using Library.Api;
using Library.Api.BaseUrl;
using Library.Api.Images;
using Library.Api.Ping;
using Library.Data.CacheFolderProvider;
using Library.Data.Database;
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
using Library.Domain.Models;
using Library.Infrastructure.IO;
using Library.Infrastructure.Network;
using Library.Logic.Complaints;
using Library.Logic.Exceptions;
using Library.Logic.MaxVersionParser;
using Library.Logic.PersonalItemActiveHandler;
using Library.Logic.RegistrySettingsProvider;
using Library.Logic.Subscriptions;
using Library.Logic.TrianglesNumberParser;
using Library.Logic.UpdateProviders;
using Library.Logic.Users;
using Library.OS.Registry;
using Library.Services.ApplicationInfo;
using Library.Services.Categories;
using Library.Services.Collections;
using Library.Services.CryptHelper;
using Library.Services.Items;
using Library.Services.Network;
using Library.Services.PersonalItems;
using Library.Services.Vendors;
using Xunit;

namespace Library.Tests;

public class ComplaintsParsersTests : IDisposable, IClassFixture<DataFolderFixture>, IClassFixture<CatalogServerFixture>
{
    private const string Chair = "00000000-0000-0000-0000-000000000001";
    private const string Oak = "00000000-0000-0000-0000-000000000005";
    private const string Shelf = "00000000-0000-0000-0000-000000000008";
    private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "parsers-" + Guid.NewGuid())).FullName;
    private readonly CatalogServerFixture _server;
    private readonly DirectoryProvider _directories = new();
    private readonly RegistrySettingsProvider _settings;

    public ComplaintsParsersTests(DataFolderFixture data, CatalogServerFixture server)
    {
        _server = server;
        _settings = new RegistrySettingsProvider(new PathProvider(_directories), new RegistryProvider());
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task ComplaintIsSentOnceAndReadBack()
    {
        var api = _server.Client();
        var complaints = new ComplaintProvider(new UserProvider(api.UsersApi, _settings), api.ComplaintsApi);
        _settings.Token = await _server.LoginAsync("complainer@example.com");

        Assert.False((await complaints.AddAsync(Chair, (ComplaintType)2, "Broken archive")).IsFaulted);
        Assert.IsType<ComplaintAlreadyExistsException>((await complaints.AddAsync(Chair, (ComplaintType)1, "Again")).Exception);
        var complaint = (await complaints.GetAsync(Chair)).Value;
        Assert.Equal((2, "Broken archive"), (complaint.Type, complaint.Description));
        Assert.IsType<ComplaintProviderNotFoundException>((await complaints.GetAsync(Oak)).Exception);

        _settings.Token = "unknown-token";
        Assert.IsType<ComplaintProviderException>((await complaints.AddAsync(Oak, (ComplaintType)2, "Anonymous")).Exception);
    }

    [Fact]
    public async Task PersonalItemsWithinTheTariffStayUsable()
    {
        var files = new FileProvider(_directories);
        var paths = new PathProvider(_directories);
        var api = _server.Client();
        var network = new NetworkCheckService(new NetworkChecker(new Uri(_server.Url + "generate_204")));
        var applicationInfo = new ApplicationInfoProvider(new EntryAssemblyProvider());
        var logger = new ListLogger();
        var imageApi = new ImageApi(new BaseUrlProvider(new PingApi(), new[] { _server.Url }), new RequestErrorHandler());
        var validator = new Library.Data.ImageValidator.ImageValidator(files);
        var cacheFolder = new CacheFolderProvider();
        await cacheFolder.SetFolderAsync(_folder);
        await new SqliteDatabase(paths, files, _directories).RemoveFileDbAsync();
        var database = new SqliteDatabase(paths, files, _directories);
        Assert.False((await database.InitializeDatabaseAsync()).IsFaulted);
        var vendors = new VendorsProvider(logger, new VendorsRepository(database));
        var categories = new CategoriesProvider(logger, imageApi, files, paths, validator, _directories, cacheFolder, new CategoriesRepository(database));
        var items = new ItemsProvider(logger, imageApi, files, paths, validator, new ItemsRepository(database), vendors,
            new ItemPathProvider(files, paths, _directories, cacheFolder), _directories, categories, cacheFolder);
        var collectionsService = new CollectionsService(api.CollectionsApi, network);
        var update = new UpdateProvidersService(database, new ItemsService(api.ItemsApi, new CryptHelper(), files, null, network, applicationInfo), items,
            new VendorsService(api.VendorsApi, network), vendors, new CategoriesService(api.CategoriesApi, network), categories, collectionsService,
            new UserGroupsProvider(api.UserGroupsApi), new CollectionsProvider(logger, items, collectionsService, new CollectionsRepository(database)),
            new PersonalItemsService(new CryptHelper(), files, api.PersonalItemsApi, null, network, applicationInfo), _settings);
        var user = new UserProvider(api.UsersApi, _settings);
        var subscription = new SubscriptionProvider(api.ItemsApi, api.TariffsApi, user, api.PurchasesApi, api.SubscriptionsApi, _settings);
        _settings.Token = await _server.LoginAsync("user@example.com");
        new PersonalItemActiveHandler(items, subscription, update).HookEvents();

        Assert.False((await update.InitializeAllAsync()).IsFaulted);
        Assert.False((await update.UpdateAllAsync("user@example.com", _settings.Token)).IsFaulted);
        // The free tariff allows five personal items: the one personal item is usable again after
        // a subscription change.
        var shelf = (await items.GetItemsAsync()).Value.Single(item => item.Id == Shelf);
        shelf.ActiveStatus = ItemActiveStatus.Disable;
        await subscription.UpdateSubscriptionAsync();
        for (var i = 0; i < 50 && shelf.ActiveStatus != ItemActiveStatus.Active; i++)
            await Task.Delay(100);
        Assert.Equal(ItemActiveStatus.Active, shelf.ActiveStatus);
    }

    [Fact]
    public async Task ParsersReadMaxVersionOfCachedSceneAndTriangles()
    {
        var directoryProvider = new DirectoryProvider();
        var fileProvider = new FileProvider(directoryProvider);
        var pathProvider = new PathProvider(directoryProvider);
        var cacheFolderProvider = new CacheFolderProvider();
        await cacheFolderProvider.SetFolderAsync(_folder);
        var parser = new MaxVersionParser(fileProvider, pathProvider, new ItemPathProvider(fileProvider, pathProvider, directoryProvider, cacheFolderProvider), cacheFolderProvider);
        var scene = "Scene\r\nSaved As Version: 24,5\r\nFaces:   1200\r\nFaces: 7\r\n";
        Directory.CreateDirectory(Path.Combine(_folder, "Cache", "m1", "Model"));
        File.WriteAllText(Path.Combine(_folder, "Cache", "m1", "Model", "chair.max"), scene);

        Assert.Equal(2022, await parser.ParseVersionAsync(new ModelItem { Id = "m1", Type = ItemType.Model, State = ItemState.Cached }));
        Assert.Null(await parser.ParseVersionAsync(new ModelItem { Id = "m1", Type = ItemType.Model, State = ItemState.NotCached }));
        Assert.Null(await parser.ParseVersionAsync(new ModelItem { Id = "m2", Type = ItemType.Model, State = ItemState.Cached }));
        Assert.Null(parser.ParseVersion(Encoding.UTF8.GetBytes("Saved As Version: none")));
        Assert.Equal(1200, new TrianglesNumberParser().ParseNumber(Encoding.UTF8.GetBytes(scene)));
        Assert.Null(new TrianglesNumberParser().ParseNumber(Encoding.UTF8.GetBytes("Faces: 99999999999")));
        Assert.Null(new TrianglesNumberParser().ParseNumber(null));
    }
}
