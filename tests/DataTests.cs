using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Library.Analytics.Logger;
using Library.Data.Database;
using Library.Data.Providers.Vendors;
using Library.Data.Repository.Categories;
using Library.Data.Repository.Collections;
using Library.Data.Repository.Items;
using Library.Data.Repository.Vendors;
using Library.Domain.DTO;
using Library.Domain.Entities;
using Library.Infrastructure.IO;
using Xunit;

namespace Library.Tests;

/// <summary>
/// Points the local app-data folder (XDG_DATA_HOME under Mono) at a temp folder for the data tests.
/// </summary>
public sealed class DataFolderFixture : IDisposable
{
    private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "library-data-" + Guid.NewGuid().ToString("N"));

    public DataFolderFixture()
    {
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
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
    public void LogWithTrack(Exception exception, ExceptionType exceptionType, bool includeStackTrace = true) => Exceptions.Add(exception);
}

public class DataTests : IClassFixture<DataFolderFixture>
{
    private readonly DirectoryProvider _directoryProvider = new();
    private readonly PathProvider _pathProvider;
    private readonly FileProvider _fileProvider;

    public DataTests(DataFolderFixture fixture)
    {
        _pathProvider = new PathProvider(_directoryProvider);
        _fileProvider = new FileProvider(_directoryProvider);
    }

    private string DbPath => Path.Combine(_pathProvider.GetLocalAppDataWithFolderPath(), SqliteDatabase.FileName);

    /// <summary>
    /// A database on a new file, as at the program's first start.
    /// </summary>
    private async Task<SqliteDatabase> NewDatabaseAsync()
    {
        await CreateDatabase().RemoveFileDbAsync();
        return CreateDatabase();
    }

    private SqliteDatabase CreateDatabase() => new(_pathProvider, _fileProvider, _directoryProvider);

    [Fact]
    public async Task J21_DatabaseIsCreatedAndRepositoriesKeepRows()
    {
        var database = await NewDatabaseAsync();
        Assert.False((await database.InitializeDatabaseAsync()).IsFaulted);
        Assert.True(database.IsDataBaseRecreated && database.IsDataBaseInitialized);
        Assert.StartsWith(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), DbPath);

        var categories = new CategoriesRepository(database);
        await categories.AddCategoryAsync(new Category { Id = 1, Name = "Мебель" });
        await categories.AddCategoryAsync(new Category { Id = 2, Name = "Chairs", CategoryId = 1 });
        await categories.UpdateCategoryAsync(2, new Category { Id = 2, Name = "Стулья", CategoryId = 1, UserIndex = 5 });
        var chairs = (await categories.GetCategoryByIdAsync(2)).Value;
        Assert.Equal(("Стулья", 1, 5), (chairs.Name, chairs.CategoryId.Value, chairs.UserIndex.Value));
        await categories.DeleteCategoryAsync(1);
        Assert.True((await categories.GetCategoryByIdAsync(1)).IsFaulted);

        var vendors = new VendorsRepository(database);
        await vendors.AddVendorAsync(new Vendor { Id = 3, Name = "Vendor", Touches = 1 });
        await vendors.UpdateVendorAsync(new Vendor { Id = 3, Name = "Vendor 2", Touches = 2 });
        Assert.Equal("Vendor 2", (await vendors.GetVendorsAsync()).Value.Single().Name);

        var items = new ItemsRepository(database);
        var created = new DateTime(2024, 5, 6, 7, 8, 9, 123);
        await items.AddItemsBulkAsync(Enumerable.Range(1, 12).Select(i => new Item { Id = "item" + i, Name = "Item " + i, Price = 9.99m, Size = 5_000_000_000, CreatedAt = created, ItemMaterials = "1,4" }));
        await items.UpdateItemsAsync(new[] { new Item { Id = "item1", Name = "Renamed", CreatedAt = created } });
        await items.DeleteItemsAsync(new[] { "item2", "item3" });
        var storedItems = (await items.GetItemsAsync()).Value.ToDictionary(item => item.Id);
        Assert.Equal(10, storedItems.Count);
        Assert.Equal("Renamed", storedItems["item1"].Name);
        Assert.Equal((9.99m, 5_000_000_000L, created, "1,4"), (storedItems["item4"].Price, storedItems["item4"].Size, storedItems["item4"].CreatedAt, storedItems["item4"].ItemMaterials));

        var collections = new CollectionsRepository(database);
        await collections.AddCollectionAsync(new Collection { Id = 7, Name = "Favourites", CreatedAt = created });
        await collections.AddCollectionItemsAsync(new[] { "item1", "item4", "item5" }.Select(id => new CollectionToItem { CollectionId = 7, ItemId = id, CreatedAt = "05/06/2024 07:08:09" }));
        await collections.DeleteCollectionItemsAsync(7, new[] { "item4" });
        await collections.DeleteCollectionItemAsync(7, "item5");
        Assert.Equal("item1", (await collections.GetCollectionItemsAsync()).Value.Single().ItemId);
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

        await database.DisableDatabaseAsync();
        await Assert.ThrowsAsync<InvalidOperationException>(() => database.GetConnectionAsync());
        Assert.True((await new VendorsRepository(database).GetVendorsAsync()).IsFaulted);

        Assert.False((await database.RemoveFileDbAsync()).IsFaulted);
        Assert.False(File.Exists(DbPath));
    }

    [Fact]
    public async Task AddingAnExistingKeyReplacesTheRow()
    {
        var database = await NewDatabaseAsync();
        var items = new ItemsRepository(database);
        await items.AddItemAsync(new Item { Id = "same", Name = "Shared", IsPersonal = false });
        await items.AddItemAsync(new Item { Id = "same", Name = "Personal", IsPersonal = true });
        var item = (await items.GetItemsAsync()).Value.Single();
        Assert.Equal(("Personal", true), (item.Name, item.IsPersonal));

        var collections = new CollectionsRepository(database);
        await collections.AddCollectionAsync(new Collection { Id = 1, Name = "Old" });
        await collections.AddCollectionAsync(new Collection { Id = 1, Name = "New" });
        Assert.Equal("New", (await collections.GetCollectionsAsync()).Value.Single().Name);
    }

    [Fact]
    public async Task ProviderIsReadyEvenWhenLoadingFails()
    {
        var database = await NewDatabaseAsync();
        await database.DisableDatabaseAsync();
        var logger = new ListLogger();
        var vendors = new VendorsProvider(logger, new VendorsRepository(database));
        var readyChanged = false;
        vendors.ReadyChanged += (_, _) => readyChanged = true;

        Assert.True((await vendors.InitializeCacheAsync()).IsFaulted);
        Assert.True(vendors.IsReady && readyChanged);
        Assert.Empty((await vendors.GetItemsAsync()).Value);
        Assert.True((await vendors.GetItemByIdAsync(1)).IsFaulted);
    }

    [Fact]
    public async Task J22_VendorsAreLoadedAndSyncedFromServerData()
    {
        var database = await NewDatabaseAsync();
        var vendors = new VendorsProvider(new ListLogger(), new VendorsRepository(database));
        await vendors.InitializeCacheAsync();
        await vendors.UpdateCacheAsync(new[] { new VendorDto { Id = 1, Name = "A" }, new VendorDto { Id = 2, Name = "B" } });
        var first = (await vendors.GetItemByIdAsync(1)).Value;
        await vendors.UpdateCacheAsync(new[] { new VendorDto { Id = 1, Name = "A2", Touches = 4 }, new VendorDto { Id = 3, Name = "C" } });

        Assert.Same(first, (await vendors.GetItemByIdAsync(1)).Value);
        Assert.Equal(("A2", 4), (first.Name, first.Touches));

        // A new start loads the same set from the database.
        var restarted = new VendorsProvider(new ListLogger(), new VendorsRepository(CreateDatabase()));
        await restarted.InitializeCacheAsync();
        Assert.Equal(new[] { "A2", "C" }, (await restarted.GetItemsAsync()).Value.OrderBy(v => v.Id).Select(v => v.Name));
        Assert.Equal(new[] { 3 }, (await restarted.GetItemsByIdsAsync(new[] { 2, 3 })).Value.Select(v => v.Id));
    }
}
