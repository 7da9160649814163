/*
 * Tests the local data layer: SqliteDatabase, the repositories over it, the cache providers loaded
 * by Composition.StartAsync, and the on-disk item files. DataFolderFixture redirects XDG_DATA_HOME
 * to a temp root for the whole process, so the database file at DbPath and the library folder both
 * live under it. Every test in DataTests shares that one file. Most tests first call
 * NewDatabaseAsync to drop whatever an earlier test left, then StartCacheAsync, then
 * FillFromServerAsync. A later StartCacheAsync models a restart that reads back what the earlier
 * steps stored. ListLogger records logged exceptions for providers built by hand.
 */
using System.Data.SQLite;
using System.IO;
using Library.Analytics.Logger;
using Library.Common;
using Library.Data.Database;
using Library.Data.Providers.Vendors;
using Library.Data.Repository.Categories;
using Library.Data.Repository.Collections;
using Library.Data.Repository.Items;
using Library.Data.Repository.Vendors;
using Library.Domain.DTO;
using Library.Domain.Entities;
using Library.Domain.Enums;
using Library.Domain.Models;
using Library.Infrastructure.IO;
using Library.Example;
using Xunit;

namespace Library.Tests;

/// <summary>
/// Points the local app-data folder (XDG_DATA_HOME under Mono) at a temp folder for the data tests.
/// </summary>
public sealed class DataFolderFixture : IDisposable
{
    /// <summary>
    /// Saved before the constructor overrides the variable, so Dispose can put back the earlier
    /// value. If that value was null, SetEnvironmentVariable removes the variable instead.
    /// </summary>
    private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    /// <summary>
    /// A GUID in "N" format, 32 hex digits without hyphens, gives every fixture instance its own
    /// folder.
    /// </summary>
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "library-data-" + Guid.NewGuid().ToString("N"));

    public DataFolderFixture()
    {
        Directory.CreateDirectory(Root);
        // The variable is set for the whole process, so path lookups made afterwards resolve local
        // app data under Root, which the first data test checks against DbPath.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
        // The recursive delete removes the database and library files the tests left under Root.
        Directory.Delete(Root, true);
    }
}

/// <summary>
/// Logger stand-in that keeps what it is given.
/// </summary>
public class ListLogger : ILogger
{
    public List<Exception> Exceptions { get; } = new();
    public Task LogAsync(string message) => Task.CompletedTask;
    /// <summary>
    /// Only exceptions are kept. LogAsync messages are dropped, and the exception type and
    /// stack-trace flag are ignored.
    /// </summary>
    public void LogWithTrack(Exception exception, ExceptionType exceptionType, bool includeStackTrace = true) => Exceptions.Add(exception);
}

public class DataTests : IClassFixture<DataFolderFixture>, IClassFixture<CatalogServerFixture>
{
    private const string Chair = "00000000-0000-0000-0000-000000000001";
    private const string Lamp = "00000000-0000-0000-0000-000000000004";
    /// <summary>
    /// This one directory provider is shared by the path and file providers built in the
    /// constructor and by every SqliteDatabase this class creates.
    /// </summary>
    private readonly DirectoryProvider _directoryProvider = new();
    private readonly PathProvider _pathProvider;
    private readonly FileProvider _fileProvider;
    private readonly CatalogServerFixture _server;
    private readonly string _libraryFolder;

    public DataTests(DataFolderFixture folder, CatalogServerFixture server)
    {
        _pathProvider = new PathProvider(_directoryProvider);
        _fileProvider = new FileProvider(_directoryProvider);
        _server = server;
        // Library files go under the fixture root, so they are deleted along with it.
        _libraryFolder = Path.Combine(folder.Root, "Library");
    }

    /// <summary>
    /// Loads the caches from the database as the program does at start, through its joining.
    /// </summary>
    private async Task<Composition> StartCacheAsync()
    {
        // Each call builds a new composition, so a second call acts as a restart that reads what
        // the first left in the database file.
        var app = new Composition(_server.Url);
        app.Settings.LibraryPath = _libraryFolder;
        Assert.False((await app.StartAsync()).IsFaulted);
        return app;
    }

    /// <summary>
    /// The catalogue, fetched in parts as the program's update does.
    /// </summary>
    private static async Task<IEnumerable<ItemDto>> FetchItemsAsync(Composition app, string token)
    {
        var info = (await app.ItemsService.GetInfoAsync(token)).Value;
        // Pages 0 through PartsCount-1 are requested at once; with PartsCount 3 that is pages 0, 1
        // and 2. Task.WhenAll returns results in page order, so the flattened list follows the
        // order of the pages.
        var parts = await Task.WhenAll(Enumerable.Range(0, info.PartsCount).Select(page => app.ItemsService.GetPartAsync(page, token)));
        return parts.SelectMany(part => part.Value);
    }

    /// <summary>
    /// Vendors, categories, the catalogue and the user's personal items put in the cache.
    /// </summary>
    private static async Task FillFromServerAsync(Composition cache, string token)
    {
        // Each cache update is asserted not to have faulted, so a failing provider stops the test
        // here rather than at a later lookup.
        Assert.False((await cache.Vendors.UpdateCacheAsync((await cache.VendorsService.GetAsync(token)).Value)).IsFaulted);
        Assert.False((await cache.Categories.UpdateCacheAsync((await cache.CategoriesService.GetAsync(token)).Value)).IsFaulted);
        Assert.False((await cache.Items.UpdateCacheAsync(await FetchItemsAsync(cache, token))).IsFaulted);
        Assert.False((await cache.Items.UpdatePersonalCacheAsync((await cache.PersonalItemsService.GetAsync(token)).Value)).IsFaulted);
    }

    /// <summary>
    /// The database file under the redirected app-data folder. Tests open or overwrite it directly
    /// to simulate an old schema or a corrupt file.
    /// </summary>
    private string DbPath => Path.Combine(_pathProvider.GetLocalAppDataWithFolderPath(), SqliteDatabase.FileName);

    /// <summary>
    /// A database on a new file, as at the program's first start.
    /// </summary>
    private async Task<SqliteDatabase> NewDatabaseAsync()
    {
        // A throwaway instance removes any file an earlier test left. A second instance is then
        // returned, so its state starts from no file at all.
        await CreateDatabase().RemoveFileDbAsync();
        return CreateDatabase();
    }

    private SqliteDatabase CreateDatabase() => new(_pathProvider, _fileProvider, _directoryProvider);

    [Fact]
    public async Task J21_DatabaseIsCreatedAndRepositoriesKeepRows()
    {
        var database = await NewDatabaseAsync();
        // On a file that was just removed, initialising reports the database as both recreated and
        // initialised.
        Assert.False((await database.InitializeDatabaseAsync()).IsFaulted);
        Assert.True(database.IsDataBaseRecreated && database.IsDataBaseInitialized);
        Assert.StartsWith(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), DbPath);

        var categories = new CategoriesRepository(database);
        await categories.AddCategoryAsync(new Category { Id = 1, Name = "Мебель" });
        await categories.AddCategoryAsync(new Category { Id = 2, Name = "Chairs", CategoryId = 1 });
        // UpdateCategoryAsync takes the id to update separately from the new values. Here it
        // renames category 2 and sets its user index to 5.
        await categories.UpdateCategoryAsync(2, new Category { Id = 2, Name = "Стулья", CategoryId = 1, UserIndex = 5 });
        var chairs = (await categories.GetCategoryByIdAsync(2)).Value;
        Assert.Equal(("Стулья", 1, 5), (chairs.Name, chairs.CategoryId.Value, chairs.UserIndex.Value));
        await categories.DeleteCategoryAsync(1);
        // After category 1 is deleted, looking it up gives a faulted result rather than a null
        // value.
        Assert.True((await categories.GetCategoryByIdAsync(1)).IsFaulted);

        var vendors = new VendorsRepository(database);
        await vendors.AddVendorAsync(new Vendor { Id = 3, Name = "Vendor", Touches = 1 });
        await vendors.UpdateVendorAsync(new Vendor { Id = 3, Name = "Vendor 2", Touches = 2 });
        Assert.Equal("Vendor 2", (await vendors.GetVendorsAsync()).Value.Single().Name);

        var items = new ItemsRepository(database);
        var created = new DateTime(2024, 5, 6, 7, 8, 9, 123);
        // The twelve items use a price with decimals, a size beyond int range and a timestamp with
        // milliseconds, so the asserts below check that these columns round-trip exactly.
        await items.AddItemsBulkAsync(Enumerable.Range(1, 12).Select(i => new Item { Id = "item" + i, Name = "Item " + i, Price = 9.99m, Size = 5_000_000_000, CreatedAt = created, ItemMaterials = "1,4" }));
        // An update carrying only Id, Name and CreatedAt renames item1.
        await items.UpdateItemsAsync(new[] { new Item { Id = "item1", Name = "Renamed", CreatedAt = created } });
        await items.DeleteItemsAsync(new[] { "item2", "item3" });
        var storedItems = (await items.GetItemsAsync()).Value.ToDictionary(item => item.Id);
        // 12 items added minus item2 and item3 deleted leaves 10.
        Assert.Equal(10, storedItems.Count);
        Assert.Equal("Renamed", storedItems["item1"].Name);
        Assert.Equal((9.99m, 5_000_000_000L, created, "1,4"), (storedItems["item4"].Price, storedItems["item4"].Size, storedItems["item4"].CreatedAt, storedItems["item4"].ItemMaterials));

        var collections = new CollectionsRepository(database);
        await collections.AddCollectionAsync(new Collection { Id = 7, Name = "Favourites", CreatedAt = created });
        // On the link rows CreatedAt is a string, unlike on the collection itself.
        await collections.AddCollectionItemsAsync(new[] { "item1", "item4", "item5" }.Select(id => new CollectionToItem { CollectionId = 7, ItemId = id, CreatedAt = "05/06/2024 07:08:09" }));
        // Of the three links, item4 goes through the list delete and item5 through the single
        // delete, so only item1 remains.
        await collections.DeleteCollectionItemsAsync(7, new[] { "item4" });
        await collections.DeleteCollectionItemAsync(7, "item5");
        Assert.Equal("item1", (await collections.GetCollectionItemsAsync()).Value.Single().ItemId);
        // The overload with only the collection id removes every remaining link before the
        // collection itself is deleted.
        await collections.DeleteCollectionItemsAsync(7);
        await collections.DeleteCollectionAsync(7);
        Assert.Empty((await collections.GetCollectionsAsync()).Value);
    }

    [Fact]
    public async Task DatabaseIsRebuiltWhenItsSchemaIsOldOrTheFileIsNoDatabase()
    {
        var database = await NewDatabaseAsync();
        await new VendorsRepository(database).AddVendorAsync(new Vendor { Id = 1, Name = "Kept" });

        // The same file opened again is kept.
        var reopened = CreateDatabase();
        // A new instance on the same file keeps the vendor row and reports no recreation.
        Assert.Single((await new VendorsRepository(reopened).GetVendorsAsync()).Value);
        Assert.False(reopened.IsDataBaseRecreated);

        using (var connection = new SQLiteConnection($"Data Source={DbPath}"))
        {
            connection.Open();
            new SQLiteCommand("PRAGMA user_version = 0", connection).ExecuteNonQuery();
        }

        var rebuilt = CreateDatabase();
        Assert.Empty((await new VendorsRepository(rebuilt).GetVendorsAsync()).Value);
        Assert.True(rebuilt.IsDataBaseRecreated);

        // 4096 bytes of text are not a SQLite file, yet initialising still succeeds by rebuilding
        // an empty database.
        File.WriteAllText(DbPath, new string('x', 4096));
        var fromBroken = CreateDatabase();
        Assert.False((await fromBroken.InitializeDatabaseAsync()).IsFaulted);
        Assert.True(fromBroken.IsDataBaseRecreated);
        Assert.Empty((await new VendorsRepository(fromBroken).GetVendorsAsync()).Value);
    }

    [Fact]
    public async Task DisabledDatabaseRefusesConnectionsAndItsFileCanBeRemoved()
    {
        var database = await NewDatabaseAsync();
        (await database.GetConnectionAsync()).Dispose();

        // Once the database is disabled, GetConnectionAsync throws InvalidOperationException,
        // while the repository returns a faulted result instead of throwing.
        await database.DisableDatabaseAsync();
        await Assert.ThrowsAsync<InvalidOperationException>(() => database.GetConnectionAsync());
        Assert.True((await new VendorsRepository(database).GetVendorsAsync()).IsFaulted);

        // The file can still be removed while the database is disabled.
        Assert.False((await database.RemoveFileDbAsync()).IsFaulted);
        Assert.False(File.Exists(DbPath));
    }

    [Fact]
    public async Task J22_CachesAreSyncedFromTheServerAndLoadedAgainAtStart()
    {
        var token = await _server.LoginAsync("user@example.com");
        var database = await NewDatabaseAsync();
        var cache = await StartCacheAsync();
        await FillFromServerAsync(cache, token);
        var collections = cache.CollectionsService;
        // The collection is created on the server, and only then pulled into the cache by
        // UpdateCacheAsync.
        var room = (await collections.AddCollectionAsync(token, "Гостиная")).Value;
        await collections.AddItemCollectionAsync(token, room.Id, Chair);
        Assert.False((await cache.Collections.UpdateCacheAsync((await collections.GetCollectionsAsync(token)).Value)).IsFaulted);
        var vendor = (await cache.Vendors.GetItemByIdAsync(1)).Value;
        // Updating an already cached vendor keeps the same object and changes it in place, so
        // references held elsewhere see the new name. The restart below reads that name back for
        // the chair's vendor.
        await cache.Vendors.UpdateCacheAsync(new[] { new VendorDto { Id = 1, Name = "Акме 2", EnglishName = "Acme" } });
        Assert.Same(vendor, (await cache.Vendors.GetItemByIdAsync(1)).Value);

        // A category moved under another parent leaves its old parent's list, also when it moves back.
        var categories = (await cache.CategoriesService.GetAsync(token)).Value.ToArray();
        // Category 2 is moved under category 3 and then back to its server parent. Afterwards
        // category 3's list must be empty, which checks that each move detaches the child from its
        // old parent.
        await cache.Categories.UpdateCacheAsync(categories.Select(c => c.Id == 2 ? new CategoryDto { Id = 2, Name = c.Name, EnglishName = c.EnglishName, CategoryId = 3 } : c));
        await cache.Categories.UpdateCacheAsync(categories);
        Assert.Empty((await cache.Categories.GetItemByIdAsync(3)).Value.Categories);

        // The program's next start reads it all from the database; dates come back in UTC outside it too.
        var timeZone = Environment.GetEnvironmentVariable("TZ");
        // The zone is switched only around the restart, so the database dates are read under a
        // zone far from UTC. ClearCachedData makes TimeZoneInfo pick up the change, and both steps
        // are undone straight after.
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        TimeZoneInfo.ClearCachedData();
        var restarted = await StartCacheAsync();
        Environment.SetEnvironmentVariable("TZ", timeZone);
        TimeZoneInfo.ClearCachedData();
        // Sorted by id, the four category names come back, showing that the restart loaded every
        // category from the file.
        Assert.Equal(new[] { "Мебель", "Освещение", "Материалы", "Скрипты" }, (await restarted.Categories.GetItemsAsync()).Value.OrderBy(c => c.Id).Select(c => c.Name));
        var chairs = (await restarted.Categories.GetItemByIdAsync(2)).Value;
        Assert.Equal("Мебель", chairs.Parent.Name);
        Assert.Single((await restarted.Vendors.GetItemsAsync()).Value);
        var chair = (await restarted.Items.GetItemByIdAsync(Chair)).Value;
        // The chair is linked to the same category object the restart loaded and to the renamed
        // vendor, and it starts as NotCached because no files exist.
        Assert.Equal((chairs, "Акме 2", 500, ItemState.NotCached), (chair.Category, chair.Vendor.Name, chair.TrianglesNumber, chair.State));
        Assert.Equal(new[] { 41f, 80f, 50f }, chair.Dimensions);
        // The date comes back as midnight on the first of January even though the Tokyo zone was
        // in force during the restart.
        Assert.Equal(new DateTime(2024, 1, 1), chair.CreatedAt);
        Assert.Contains((await restarted.Items.GetItemsAsync(1)).Value, item => item.Id == Catalogue(2));
        var shelf = (await restarted.Items.GetItemByIdAsync(Catalogue(8))).Value;
        Assert.True(shelf.IsPersonal && shelf.IsOwned);
        // The collection's link resolves to the cached item instance itself, not a copy.
        Assert.Same(chair, (await restarted.Collections.GetCollectionAsync(room.Id)).Value.Items.Single().Item);

        // An item the server no longer lists leaves the cache and the database; personal items stay.
        await restarted.Items.UpdateCacheAsync((await FetchItemsAsync(restarted, token)).Where(item => item.Id != Lamp));
        Assert.True((await restarted.Items.GetItemByIdAsync(Lamp)).IsFaulted);
        Assert.DoesNotContain((await new ItemsRepository(database).GetItemsAsync()).Value, item => item.Id == Lamp);
        Assert.True((await restarted.Items.GetItemByIdAsync(Catalogue(8))).Value.IsPersonal);

        // A cache whose database cannot be read is still ready, empty.
        await database.DisableDatabaseAsync();
        // This provider is built by hand over the disabled database, with a ListLogger.
        var vendors = new VendorsProvider(new ListLogger(), new VendorsRepository(database));
        // Initialising faults, yet the provider is marked ready with an empty list.
        Assert.True((await vendors.InitializeCacheAsync()).IsFaulted);
        Assert.True(vendors.IsReady && (await vendors.GetItemsAsync()).Value.Count == 0);
    }

    /// <summary>
    /// Formats n as the last 12 digits of the catalogue ids; for example, Catalogue(8) gives
    /// 00000000-0000-0000-0000-000000000008.
    /// </summary>
    private static string Catalogue(int n) => $"00000000-0000-0000-0000-{n:D12}";

    [Fact]
    public async Task J23_CollectionsAreEditedThroughTheCache()
    {
        // There are two logins: the owner creates a shared collection on the server, and the
        // second token edits through the cache.
        var owner = await _server.LoginAsync();
        var token = await _server.LoginAsync();
        await NewDatabaseAsync();
        var cache = await StartCacheAsync();
        var service = cache.CollectionsService;
        var shared = (await service.AddCollectionAsync(owner, "Общая")).Value;
        await service.AddItemCollectionAsync(owner, shared.Id, Lamp);
        // The collection is shared before the second user's cache is filled, and that user gets
        // access later through AddAccessCollectionAsync.
        await service.AddShareCollectionAsync(owner, shared.Id);
        await FillFromServerAsync(cache, token);
        var collections = cache.Collections;

        var mine = (await collections.AddCollectionAsync(token, "Гостиная")).Value;
        Assert.False((await collections.UpdateCollectionAsync(token, mine.Id, "Зал")).IsFaulted);
        var added = (await collections.AddCollectionItemAsync(token, mine.Id, Chair)).Value;
        await collections.AddCollectionItemAsync(token, mine.Id, Lamp);
        // Sharing and then unsharing leaves CanBeShared false. Deleting by the value
        // AddCollectionItemAsync returned removes the chair and leaves only the lamp.
        Assert.True((await collections.AddShareCollectionAsync(token, mine.Id)).Value.CanBeShared);
        Assert.False((await collections.DeleteShareCollectionAsync(token, mine.Id)).IsFaulted);
        Assert.False((await collections.DeleteCollectionItemAsync(token, mine.Id, added)).IsFaulted);
        // The asserts read the same mine object that was created earlier, so the cache methods
        // update it in place.
        Assert.Equal(("Зал", false, Lamp), (mine.Name, mine.CanBeShared, mine.Items.Single().Item.Id));

        // Getting access returns the shared collection with the lamp the owner added.
        Assert.Equal(Lamp, (await collections.AddAccessCollectionAsync(token, shared.Id)).Value.Items.Single().Item.Id);
        var copy = (await collections.AddCopyCollectionAsync(token, shared.Id)).Value;
        Assert.False((await collections.DeleteAccessCollectionAsync(token, shared.Id)).IsFaulted);
        // Removing the lamp from the partial cache drops its link, so mine, which held only the
        // lamp, becomes empty.
        Assert.False((await collections.DeletePartialCacheAsync(Lamp)).IsFaulted);
        Assert.Empty(mine.Items);
        await collections.AddCollectionItemAsync(token, copy.Id, Chair);
        Assert.False((await collections.DeleteCollectionAllItemsAsync(token, copy.Id)).IsFaulted);

        // The item is added to the history collection on the server only.
        // UpdateHistoryCollectionAsync then pulls it into the cached history object.
        var history = (await collections.AddCollectionAsync(token, ConfigurationTokens.FixedCollectionNameHistory)).Value;
        await service.AddItemCollectionAsync(token, history.Id, Chair);
        Assert.False((await collections.UpdateHistoryCollectionAsync(token)).IsFaulted);
        Assert.Equal(Chair, history.Items.Single().Item.Id);
        Assert.False((await collections.DeleteCollectionAsync(token, mine.Id)).IsFaulted);

        var restarted = (await StartCacheAsync()).Collections;
        // After the restart only two collections remain: the copy, emptied above, and the history
        // with its one item. Mine was deleted and access to the shared collection removed.
        Assert.Equal(new[] { (copy.Id, 0), (history.Id, 1) }, (await restarted.GetCollectionsAsync()).Value.OrderBy(c => c.Id).Select(c => (c.Id, c.Items.Count)));
        // The history collection cannot be activated.
        Assert.False((await restarted.GetCollectionAsync(history.Id)).Value.IsCanBeActivated);
    }

    [Fact]
    public async Task J24_ItemFilesOnDisk()
    {
        var token = await _server.LoginAsync();
        var database = await NewDatabaseAsync();
        var cache = await StartCacheAsync();
        await FillFromServerAsync(cache, token);
        var chair = (await cache.Items.GetItemByIdAsync(Chair)).Value;
        var folder = Path.Combine(_libraryFolder, "Cache", Chair);
        // The files path is Cache/<id>/Model under the library even before that folder exists. The
        // model file lookup faults while there is no file.
        Assert.Equal(Path.Combine(folder, "Model"), (await cache.ItemPaths.GetFilesPathAsync(chair)).Value);
        Assert.True((await cache.ItemPaths.GetModelFilePathAsync(chair)).IsFaulted);

        Directory.CreateDirectory(Path.Combine(folder, "Model"));
        File.WriteAllText(Path.Combine(folder, "Model", "chair.max"), "max");
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "unknown");
        // The relative path starts at the item id and leaves out the Cache folder.
        Assert.Equal(Path.Combine(Chair, "Model", "chair.max"), (await cache.ItemPaths.GetRelativeFilePathAsync(chair)).Value);
        // Checking local files marks the chair as Cached, both on the object and in the stored
        // row, whose State holds the enum's int value.
        await cache.Items.CheckItemLocalFilesAsync(chair);
        Assert.Equal(ItemState.Cached, chair.State);
        Assert.Equal((int)ItemState.Cached, (await new ItemsRepository(database).GetItemsAsync()).Value.Single(item => item.Id == Chair).State);
        // A multitexture item with empty custom properties and no files gives a faulted relative
        // path.
        Assert.True((await cache.ItemPaths.GetRelativeFilePathAsync(new ModelItem { Id = Lamp, Type = ItemType.Multitexture, CustomProps = new() })).IsFaulted);

        Assert.False((await cache.Items.DownloadItemImageAsync(chair, ImageSize.Large, token)).IsFaulted);
        Assert.False((await cache.Items.DownloadItemAdditionalImageAsync(chair, chair.AdditionalImages.First(), ImageSize.Small, token)).IsFaulted);
        // The large main image is saved as Images/640.png inside the item's folder.
        Assert.Equal(Path.Combine(folder, "Images", "640.png"), chair.MainImage.Image);
        Assert.True(File.Exists(chair.AdditionalImages.First().SmallImage));
        // With a file named 1702_170.png in category 2's Images folder, the category download
        // gives Images/170.png there as its small image.
        Directory.CreateDirectory(Path.Combine(_libraryFolder, "Cache", "2", "Images"));
        File.Copy(chair.AdditionalImages.First().SmallImage, Path.Combine(_libraryFolder, "Cache", "2", "Images", "1702_170.png"));
        var category = (await cache.Categories.GetItemByIdAsync(2)).Value;
        Assert.False((await cache.Categories.DownloadCategoryImageAsync(category)).IsFaulted);
        Assert.Equal(Path.Combine(_libraryFolder, "Cache", "2", "Images", "170.png"), category.MainImage.SmallImage);

        // Clearing unknown model files removes the loose text file and the model file but keeps
        // the two downloaded images.
        Assert.False((await cache.Items.ClearItemUnknownModelFilesAsync(Chair)).IsFaulted);
        Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "Images")).Length);
        Assert.False(File.Exists(Path.Combine(folder, "notes.txt")) || File.Exists(Path.Combine(folder, "Model", "chair.max")));

        var cleared = new List<string>();
        // ClearImagePath fires once for each removed image, twice here. The main image path
        // becomes null and the Images folder is deleted.
        cache.Items.ClearImagePath += (_, path) => cleared.Add(path);
        await cache.Items.ClearItemImagesAsync(chair);
        Assert.Equal(2, cleared.Count);
        Assert.Null(chair.MainImage.Image);
        Assert.False(Directory.Exists(Path.Combine(folder, "Images")));

        await cache.Items.ClearItemCacheAsync(chair);
        // Clearing the item cache sets the state back to NotCached.
        Assert.Equal(ItemState.NotCached, chair.State);
    }

    [Fact]
    public async Task DownloadedImagesAreKeptOnlyWhenTheyAreImages()
    {
        var token = await _server.LoginAsync("user@example.com");
        await NewDatabaseAsync();
        var cache = await StartCacheAsync();
        await FillFromServerAsync(cache, token);
        var notImage = Path.Combine(_libraryFolder, "not-image.png");
        Directory.CreateDirectory(_libraryFolder);
        File.WriteAllText(notImage, "not an image");
        var shelf = (await cache.Items.GetItemByIdAsync(Catalogue(8))).Value;
        // A text file is uploaded as an additional image, so the server's last image is not a real
        // image.
        var uploaded = await cache.Api.PersonalItemsApi.UpdateAdditionalImagesAsync(shelf.Id, true, new[] { new Pri.LongPath.FileInfo(notImage) }, token);
        var image = new ItemImage { Id = uploaded.Images.Last().Id };

        // Downloading that entry faults and leaves SmallImage null.
        Assert.True((await cache.Items.DownloadItemAdditionalImageAsync(shelf, image, ImageSize.Small, token)).IsFaulted);
        Assert.Null(image.SmallImage);
        Assert.False((await cache.Items.DownloadItemAdditionalImageAsync(shelf, shelf.AdditionalImages.First(), ImageSize.Small, token)).IsFaulted);
        // Only the real image stays in the folder, named <id>_170.png, so the rejected download
        // left no file behind.
        Assert.Equal(new[] { $"{shelf.AdditionalImages.First().Id}_170.png" }, Directory.GetFiles(Path.Combine(_libraryFolder, "Cache", shelf.Id, "Images")).Select(Path.GetFileName));
        // An image id the server doesn't know faults as well.
        Assert.True((await cache.Items.DownloadItemAdditionalImageAsync(shelf, new ItemImage { Id = 99999 }, ImageSize.Small, token)).IsFaulted);
    }
}
