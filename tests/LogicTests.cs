/*
 * Drives the program's logic end to end against the catalog server fixture and a temporary data
 * folder. Each test builds a fresh Composition through StartAsync, which deletes the SQLite cache
 * file, signs the fixed email in and starts the app. The tests then cover one area each: server
 * refresh and deletion, user and subscription data, item selection and filters, queued downloads
 * with hash and limit checks, and bulk export to a folder. Server and folder are shared, so what
 * one test changes there, such as the shelf J26 deletes, can reach another, which is why J28
 * starts a server of its own for that item.
 */
using System.IO;
using Library.Analytics.Google;
using Library.Api.ItemDownloaderApi;
using Library.Data.Database;
using Library.Data.Repository.Items;
using Library.Data.Repository.Vendors;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Infrastructure.IO;
using Library.Logic.ApplicationMode;
using Library.Logic.Comparers.Models;
using Library.Logic.DownloadQueue.Enums;
using Library.Logic.LimitHelpers;
using Library.Logic.Network;
using Library.Services.Collections;
using Library.Services.CryptHelper;
using Library.Services.Items;
using Library.Services.Network;
using Library.Services.PersonalItems;
using Library.Services.Vendors;
using Library.Example;
using Xunit;

namespace Library.Tests;

/// <summary>
/// Both fixtures come in as xUnit class fixtures, so one server instance and one data folder serve
/// every test in this class.
/// </summary>
public class LogicTests : IClassFixture<DataFolderFixture>, IClassFixture<CatalogServerFixture>
{
    /// <summary>
    /// Used for sign-in in StartAsync and passed to UpdateAllAsync; J26 checks that the settings
    /// keep it as the last user email.
    /// </summary>
    private const string Email = "user@example.com";
    /// <summary>
    /// Catalog item ids as the server returns them; id ...0007 has no constant and J26 leaves it
    /// out of its comparison.
    /// </summary>
    private const string Chair = "00000000-0000-0000-0000-000000000001";
    private const string Table = "00000000-0000-0000-0000-000000000002";
    private const string Sofa = "00000000-0000-0000-0000-000000000003";
    private const string Lamp = "00000000-0000-0000-0000-000000000004";
    private const string Oak = "00000000-0000-0000-0000-000000000005";
    private const string Script = "00000000-0000-0000-0000-000000000006";
    private const string Shelf = "00000000-0000-0000-0000-000000000008";

    private readonly CatalogServerFixture _server;
    private readonly DataFolderFixture _folder;

    public LogicTests(DataFolderFixture folder, CatalogServerFixture server)
    {
        _folder = folder;
        _server = server;
    }

    /// <summary>
    /// The program's joining, on a new cache database, the stand-in server and the settings of a
    /// signed-in user.
    /// </summary>
    private async Task<Composition> StartAsync(IItemDownloaderApi itemDownloaderApi = null, CatalogServerFixture server = null)
    {
        // A caller can pass its own server, as J28 does to keep the shelf that J26 deletes on the
        // shared one.
        server ??= _server;
        var directories = new DirectoryProvider();
        // Removing the database file first gives each composition an empty cache, which J26 relies
        // on when it finds no items before the first refresh.
        await new SqliteDatabase(new PathProvider(directories), new FileProvider(directories), directories).RemoveFileDbAsync();
        var app = new Composition(server.Url, itemDownloaderApi);
        app.Settings.Token = await server.LoginAsync(Email);
        // OldFirst fixes the order J27 expects from its first category selections.
        app.Settings.SortItemType = SortItemType.OldFirst;
        app.Settings.LibraryPath = Path.Combine(_folder.Root, "Library");
        // A faulted start fails the calling test here rather than in a later, less clear
        // assertion.
        Assert.False((await app.StartAsync()).IsFaulted);
        return app;
    }

    /// <summary>
    /// Awaits a selection and turns a failed result into an exception through GetValueOrThrow. It
    /// keeps only the ids, in the order the selector gave, so callers can compare orderings
    /// directly.
    /// </summary>
    private static async Task<string[]> IdsAsync(Task<TryResult<IReadOnlyCollection<ModelItem>>> select) =>
        (await select).GetValueOrThrow().Select(item => item.Id).ToArray();

    [Fact]
    public async Task J26_RefreshFromTheServerAndDeleteAnItem()
    {
        var app = await StartAsync();
        Assert.Empty((await app.Items.GetItemsAsync()).Value);

        Assert.False((await app.Update.UpdateAllAsync(Email, app.Settings.Token)).IsFaulted);
        var items = (await app.Items.GetItemsAsync()).Value;
        // The comparison sorts the ids, so only which items arrived is checked, not their order.
        Assert.Equal(new[] { Chair, Table, Sofa, Lamp, Oak, Script, Shelf }, items.Select(item => item.Id).Where(id => id != "00000000-0000-0000-0000-000000000007").OrderBy(id => id));
        Assert.Equal(Email, app.Settings.LastUserEmail);
        // Lets loading started by the refresh finish before the progress handler below is
        // attached.
        await app.Update.WaitLoadingAsync();

        // Each update's progress stays within its maximum.
        var steps = new List<(int? Step, int? Max)>();
        app.Update.IsLoadingStepChanged += (_, e) => steps.Add((e.LoadingStep, e.LoadingMaxStep));
        // The three partial updates share the (token, cancellation) signature, so they run in one
        // loop with a default, never-cancelled token.
        foreach (var update in new Func<string, CancellationToken, Task<TryResult>>[] { app.Update.UpdateOwnedItemsAsync, app.Update.UpdatePersonalItemsAsync, app.Update.UpdateCollectionsAsync })
            Assert.False((await update(app.Settings.Token, default)).IsFaulted);
        // A null step or maximum makes the lifted comparison false, so missing values fail as
        // well.
        Assert.All(steps, step => Assert.True(step.Step <= step.Max, $"{step.Step} of {step.Max}"));
        // An invalid token makes the full refresh fault instead of throwing.
        Assert.True((await app.Update.UpdateAllAsync(Email, "not a token")).IsFaulted);

        var shelf = items.Single(item => item.Id == Shelf);
        Assert.False((await app.Update.DeleteItemAsync(shelf, app.Settings.Token)).IsFaulted);
        Assert.DoesNotContain((await app.Items.GetItemsAsync()).Value, item => item.Id == Shelf);
        // Deleting the chair faults, while the shelf, which MyItems mode lists in J27, could be
        // deleted.
        Assert.True((await app.Update.DeleteItemAsync(items.Single(item => item.Id == Chair), app.Settings.Token)).IsFaulted);
    }

    [Fact]
    public async Task J19_UserAndAFreeSubscriptionWithItsDrops()
    {
        var app = await StartAsync();
        Assert.Equal(Email, (await app.User.GetUserInfoAsync()).GetValueOrThrow().Email);
        Assert.NotNull((await app.User.GetFeatureUsesAsync()).GetValueOrThrow());
        Assert.Empty((await app.UserGroups.GetGroupsAsync(app.Settings.Token)).GetValueOrThrow());

        var subscription = (await app.Subscription.GetActiveSubscriptionAsync()).GetValueOrThrow();
        // The free subscription shows up as a tariff term whose price is zero.
        Assert.Contains(subscription.Tariff.TariffTerms, term => term.Price == decimal.Zero);
        Assert.Empty((await app.Subscription.GetActivePurchasesAsync()).GetValueOrThrow());
        Assert.NotEmpty((await app.Subscription.GetTariffsAsync()).GetValueOrThrow());
        Assert.True((await app.Subscription.CanGenAsync()).GetValueOrThrow());
        var drops = (await app.Subscription.GetAvailableDropsAsync()).GetValueOrThrow();
        // Counts OnDropsChanged raises so the test can check that one drop gives exactly one
        // event.
        var dropped = 0;
        app.Subscription.OnDropsChanged += (_, _) => dropped++;
        await app.Subscription.DropFreeItemAsync(new ModelItem { Id = Chair }, false);
        // One drop of a free item lowers the available count by one, e.g. 5 to 4.
        Assert.Equal(drops - 1, (await app.Subscription.GetAvailableDropsAsync()).GetValueOrThrow());
        Assert.Equal(1, dropped);

        Assert.Equal(new[] { TariffTermLength.On30Days, TariffTermLength.On360Days }, (await app.Subscription.GetVisibleTariffTermLengthsAsync()).GetValueOrThrow());

        // A Pro user, put on the tariff by the test's own call to the stand-in server, has unlimited drops.
        app.Settings.Token = await _server.LoginAsync("pro@example.com");
        // Sends a PUT with an empty body and the pro user's bearer token to the test route,
        // changing that user's tariff on the server.
        using (var web = new System.Net.WebClient())
        {
            web.Headers["Authorization"] = "Bearer " + app.Settings.Token;
            web.UploadString(_server.Url + "test/tariff-terms/4", "PUT", "");
        }
        // The subscription is reloaded so that CanDropAsync sees the new tariff.
        await app.Subscription.UpdateSubscriptionAsync();
        Assert.True((await app.Subscription.CanDropAsync()).GetValueOrThrow());

        // Without a token, user info faults rather than throwing.
        app.Settings.Token = null;
        Assert.True((await app.User.GetUserInfoAsync()).IsFaulted);
    }

    [Fact]
    public async Task J27_SelectFilterAndSortItems()
    {
        var app = await StartAsync();
        Assert.False((await app.Update.UpdateAllAsync(Email, app.Settings.Token)).IsFaulted);

        // Categories with and without their subcategories, oldest first as the settings say; the
        // disabled armchair and the draft shelf are not shown.
        Assert.Equal(new[] { Chair, Table, Sofa }, await IdsAsync(app.Selector.GetItemsByCategoriesAsync(new[] { 1 }, true)));
        // Without subcategories, category 1 loses the chair, which the search at the end places in
        // category 2.
        Assert.Equal(new[] { Table, Sofa }, await IdsAsync(app.Selector.GetItemsByCategoriesAsync(new[] { 1 }, false)));
        app.Settings.SortItemType = SortItemType.NewFirst;
        // NewFirst reverses the same selection.
        Assert.Equal(new[] { Sofa, Table, Chair }, await IdsAsync(app.Selector.GetItemsByCategoriesAsync(new[] { 1 }, true)));

        // A collection, newest added first, whatever the application mode.
        var collection = (await app.Collections.AddCollectionAsync(app.Settings.Token, "Picked")).GetValueOrThrow();
        // Lamp is added before oak, so newest-first gives oak, lamp.
        foreach (var id in new[] { Lamp, Oak })
            (await app.Collections.AddCollectionItemAsync(app.Settings.Token, collection.Id, id)).GetValueOrThrow();
        // Moderation mode leaves the collection selection unchanged, as the next assertion shows.
        app.Mode.ApplicationMode = ApplicationModeType.Moderation;
        Assert.Equal(new[] { Oak, Lamp }, await IdsAsync(app.Selector.GetItemsByCollectionAsync(collection.Id, false)));
        // An item in the collection and in one of its subcollections is selected once.
        var picked = (await app.Collections.GetCollectionAsync(collection.Id)).GetValueOrThrow();
        // Adds, on the collection object returned, a subcollection holding only the oak entry.
        // Including subcollections must still list the oak once.
        picked.Collections.Add(new CollectionItem { Items = new(picked.Items.Where(item => item.Item.Id == Oak)) });
        Assert.Equal(new[] { Oak, Lamp }, await IdsAsync(app.Selector.GetItemsByCollectionAsync(collection.Id, true)));

        // Application modes.
        Assert.Empty(await IdsAsync(app.Selector.GetItemsWithoutSortingAsync()));
        app.Mode.ApplicationMode = ApplicationModeType.MyItems;
        // In MyItems mode category 1 gives only the shelf.
        Assert.Equal(new[] { Shelf }, await IdsAsync(app.Selector.GetItemsByCategoriesAsync(new[] { 1 }, true)));
        app.Mode.ApplicationMode = ApplicationModeType.Mode2D;
        // The shelf is removed from the 2D result and the rest sorted, so only the other ids are
        // checked.
        Assert.Equal(new[] { Chair, Table, Sofa, Script }, (await IdsAsync(app.Selector.GetItemsWithoutSortingAsync())).Except(new[] { Shelf }).OrderBy(id => id));
        // The filter checks below run in 3D mode, apart from the personal filter.
        app.Mode.ApplicationMode = ApplicationModeType.Mode3D;

        // Each filter family narrows the same selection; cleaning the filter gives it back.
        async Task<string[]> Filtered() => (await IdsAsync(app.Selector.GetItemsWithoutSortingAsync())).OrderBy(id => id).ToArray();
        // Applies a filter, compares the selection, then cleans the filter. If the comparison
        // fails, clean is skipped, but the test has already failed.
        async Task AssertFilter(Action apply, Action clean, params string[] expected)
        {
            apply();
            Assert.Equal(expected, await Filtered());
            clean();
        }

        // The unfiltered selection, used as the baseline that each cleaning must restore.
        var all = await Filtered();
        await AssertFilter(app.Free.FilterOnlyFree, app.Free.CleanFilterOnlyFree, Chair, Oak, Script);
        await AssertFilter(app.Paid.FilterOnlyPaid, app.Paid.CleanFilterOnlyPaid, Lamp);
        await AssertFilter(app.Pro.FilterOnlyPro, app.Pro.CleanFilterOnlyPro, Table);
        // With no expected ids, the filter must leave the selection empty.
        await AssertFilter(app.Owned.FilterOnlyOwned, app.Owned.CleanFilterOnlyOwned);
        // The personal filter is checked in MyItems mode, where the shelf is selectable.
        app.Mode.ApplicationMode = ApplicationModeType.MyItems;
        await AssertFilter(app.Personal.FilterOnlyPersonal, app.Personal.CleanFilterOnlyPersonal, Shelf);
        app.Mode.ApplicationMode = ApplicationModeType.Mode3D;
        await AssertFilter(app.Purchased.FilterOnlyPurchased, app.Purchased.CleanFilterOnlyPurchased);
        await AssertFilter(app.Downloaded.FilterOnlyDownloaded, app.Downloaded.CleanFilterOnlyDownloaded);
        // Grade 0 keeps every item of the baseline.
        await AssertFilter(() => app.Grade.FilterOnlyGrade(0), app.Grade.CleanFilterOnlyGrade, all);
        await AssertFilter(() => app.Author.FilterOnlyAuthor("nordwood"), app.Author.CleanFilterOnlyAuthor, Table, Lamp, Oak);
        await AssertFilter(app.HasWebsite.FilterOnlyHasWebsite, app.HasWebsite.CleanFilterOnlyHasWebsite, Chair, Table, Sofa, Lamp, Oak, Script);
        await AssertFilter(app.VendorKnown.FilterOnlyVendorKnown, app.VendorKnown.CleanFilterOnlyVendorKnown, Table, Lamp, Oak);
        await AssertFilter(() => app.Triangles.FilterOnlyTrianglesNumberRange(1000, 2000), app.Triangles.CleanFilterOnlyTrianglesNumberRange, Table, Sofa, Lamp);
        Assert.Equal(all, await Filtered());

        // Marks must be shown before one can be selected.
        await app.Form.ShowFormMarksAsync();
        // Selecting the first form mark leaves nothing.
        await AssertFilter(() => app.Form.MarkFormCollection.First().IsSelected = true, app.Form.DeselectAllForms);
        await app.Material.ShowMaterialMarksAsync();
        await AssertFilter(() => app.Material.MarkMaterialCollection.Single(mark => mark.Value == ItemMaterial.Wood).IsSelected = true, app.Material.DeselectAllMaterials, Chair, Table, Oak);
        // Vendors are refreshed for category 4 so that exactly one vendor mark exists, which
        // Single requires.
        await app.Vendor.RefreshVendorsByCategoryIdsAsync(new[] { 4 });
        await app.Vendor.ShowSavedVendorMarksAsync();
        await AssertFilter(() => app.Vendor.MarkVendorCollection.Single().IsSelected = true, app.Vendor.DeselectAllVendors, Table, Lamp, Oak);
        Assert.Equal(all, await Filtered());

        // The search query filter gives the items found and their categories.
        Assert.True((await app.CategoriesSelector.GetCategoriesForFilteredCategoriesAsync()).IsFaulted);
        // Only the text and the token are given; the other criteria are null.
        await app.Query.FilterItemsByQueryAsync("chair", null, null, null, app.Settings.Token);
        Assert.Equal(new[] { Chair }, await IdsAsync(app.Selector.GetItemsForFilteredCategoriesAsync()));
        Assert.Equal(new[] { 2 }, (await app.CategoriesSelector.GetCategoriesForFilteredCategoriesAsync()).Value.Select(category => category.Id));
    }

    /// <summary>
    /// The item downloader as the program has it, with the archive spoilt on the way.
    /// </summary>
    private sealed class SpoilingDownloader : IItemDownloaderApi
    {
        /// <summary>
        /// Downloads through the program's own ItemDownloaderApi, then appends one character to the
        /// file so its hash no longer matches. It returns the real download's result unchanged.
        /// </summary>
        public async Task<TryResult> TryDownloadItemAsync(string link, string path, IProgress<int> progress = null, CancellationToken cancellationToken = default)
        {
            var directories = new DirectoryProvider();
            var result = await new ItemDownloaderApi(new SimpleFileDownloader(new FileProvider(directories), new PathProvider(directories), directories))
                .TryDownloadItemAsync(link, path, progress, cancellationToken);
            File.AppendAllText(path, "!");
            return result;
        }
    }

    [Fact]
    public async Task J28_DownloadIntoTheCacheWithHashCheckAndLimits()
    {
        var app = await StartAsync();
        Assert.False((await app.Update.UpdateAllAsync(Email, app.Settings.Token)).IsFaulted);
        var chair = (await app.Items.GetItemByIdAsync(Chair)).Value;
        var states = new List<ItemState>();
        // Records each State change of the chair, to check the order of download stages.
        chair.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(ModelItem.State)) states.Add(chair.State); };

        await app.Queue.AddTaskAsync(chair, true);
        Assert.Equal("Queued Downloading Extraction Cached", string.Join(" ", states));
        var itemFolder = Path.Combine(_folder.Root, "Library", "Cache", Chair);
        Assert.Equal(Chair + " Стул венский", File.ReadAllText(Path.Combine(itemFolder, "Model", "Vienna chair.max")));
        // The archive is removed once its contents are extracted.
        Assert.False(File.Exists(Path.Combine(itemFolder, Chair + ".7z")));
        Assert.Equal(DownloadQueueState.Idle, app.Queue.State);

        // Cached previews are removed on request; a new version of an item clears its images once
        // a refresh ends.
        var preview = Path.Combine(itemFolder, "Images", "640.png");
        Directory.CreateDirectory(Path.GetDirectoryName(preview));
        File.WriteAllBytes(preview, new byte[1]);
        await app.CacheFiles.RemoveImagesInCacheAsync();
        // Removal runs in the background, so the test polls up to ten seconds for the file to
        // vanish.
        Assert.True(SpinWait.SpinUntil(() => !File.Exists(preview), 10000));
        File.WriteAllBytes(preview, new byte[1]);
        // PreviousVersion one past Version marks the item as changed; after the owned-items
        // refresh the two match again and the preview has been deleted.
        chair.PreviousVersion = chair.Version + 1;
        Assert.False((await app.Update.UpdateOwnedItemsAsync(app.Settings.Token)).IsFaulted);
        Assert.True(SpinWait.SpinUntil(() => chair.PreviousVersion == chair.Version, 10000));
        Assert.False(File.Exists(preview));

        // Refused downloads (a paid item, an unknown one) give their uses back.
        var uses = await app.TotalLimit.GetCurrentCountAsync();
        await app.Queue.AddTaskAsync((await app.Items.GetItemByIdAsync(Lamp)).Value, true);
        await app.Queue.AddTaskAsync(new ModelItem { Id = "missing", Name = "missing", Type = ItemType.Model }, true);
        Assert.Equal(uses, await app.TotalLimit.GetCurrentCountAsync());
        // The settings keep the same count above the low nine bits, so shifting right by nine
        // reads it.
        Assert.Equal(uses, app.Settings.CurrentDownloading >> 9);

        // An asset's archive holds its image, which the local check finds.
        var script = (await app.Items.GetItemByIdAsync(Script)).Value;
        await app.Queue.AddTaskAsync(script, true);
        // The local check finds the image inside the asset's archive and keeps the state Cached.
        await app.Items.CheckItemLocalFilesAsync(script);
        Assert.Equal(ItemState.Cached, script.State);

        // A spoilt archive does not match the hash given with the link and is not extracted.
        var spoilt = await StartAsync(new SpoilingDownloader());
        var oak = (await app.Items.GetItemByIdAsync(Oak)).Value;
        await spoilt.Queue.AddTaskAsync(oak, true);
        Assert.Equal(ItemState.DownloadingError, oak.State);
        // Neither archive nor extracted files remain in the oak's cache folder.
        Assert.Empty(Directory.GetFiles(Path.Combine(_folder.Root, "Library", "Cache", Oak), "*", SearchOption.AllDirectories));

        // Ten downloads a minute; the free tariff's daily count is kept in the settings.
        for (var use = await app.TimeLimit.GetCurrentCountAsync(); use < app.TimeLimit.CountInLimit; use++)
            await app.TimeLimit.WriteOneUseAsync();
        // With the per-minute count at CountInLimit, queuing throws and the tracker records the
        // minute-limit event.
        await Assert.ThrowsAsync<InvalidOperationException>(() => app.Queue.AddTaskAsync(chair, true));
        Assert.Contains(app.Tracker.Events, e => e.Action == nameof(GoogleConstants.Downloads.MinuteLimitReached));

        // 1000 << 9 is 512000; the day-of-year term goes in the low nine bits, which hold up to
        // 511. The stored count of 1000 is enough for a new start to report LimitReached.
        app.Settings.CurrentDownloading = (1000 << 9) + DateTime.Now.Date.AddDays(1).DayOfYear - 1;
        // A fresh composition reads the stored count from the settings.
        var fresh = await StartAsync();
        Assert.Equal(LimitState.LimitReached, await fresh.TotalLimit.IsLimitExpiredAsync());
        await Assert.ThrowsAsync<InvalidOperationException>(() => fresh.Queue.AddTaskAsync(chair, true));
        Assert.Contains(fresh.Tracker.Events, e => e.Action == nameof(GoogleConstants.Downloads.TotalLimitReached));
        // Resetting the stored value keeps the total limit from blocking later downloads.
        app.Settings.CurrentDownloading = 0;

        // A personal item's link is the personal one; a server of its own keeps the shelf that J26 deletes.
        using var server = new CatalogServerFixture();
        var own = await StartAsync(server: server);
        Assert.False((await own.Update.UpdateAllAsync(Email, own.Settings.Token)).IsFaulted);
        var shelf = (await own.Items.GetItemByIdAsync(Shelf)).Value;
        await own.Queue.AddTaskAsync(shelf, true);
        Assert.Equal(ItemState.Cached, shelf.State);
        Assert.False((await own.Update.UpdateAllAsync(Email, own.Settings.Token)).IsFaulted);
        // After a refresh the database still records the shelf as Cached.
        Assert.Equal((int)ItemState.Cached, (await new ItemsRepository(own.Database).GetItemsAsync()).Value.Single(item => item.Id == Shelf).State);
        shelf.State = ItemState.Downloading;
        Assert.False((await own.Update.UpdateAllAsync(Email, own.Settings.Token)).IsFaulted);
        // With the in-memory shelf set to Downloading, the next refresh stores NotCached in the
        // database.
        Assert.Equal((int)ItemState.NotCached, (await new ItemsRepository(own.Database).GetItemsAsync()).Value.Single(item => item.Id == Shelf).State);
    }

    [Fact]
    public async Task J29_BulkDownloadByIdList()
    {
        var app = await StartAsync();
        Assert.False((await app.Update.UpdateAllAsync(Email, app.Settings.Token)).IsFaulted);
        var folder = Path.Combine(_folder.Root, "Export");
        var progress = new List<(int, int)>();

        // A free item, a paid one and an unknown id; the returned states are in the same order.
        var states = await app.Downloader.DownloadItemsAsync(folder, new[] { Chair, Lamp, "missing" }, false, true, true, true, new SyncProgress(progress.Add));

        // On failure the message shows the chair's exception text.
        Assert.True(states[0].Exception == null, states[0].Exception?.ToString());
        Assert.Equal("Cached DownloadingError DownloadingError", string.Join(" ", states.Select(state => state.ItemState)));
        // The export folder is named by vendor, then by item name.
        var chairFolder = Path.Combine(folder, "Акме", "Стул венский");
        Assert.Equal(chairFolder, states[0].ResultFolder);
        Assert.True(File.Exists(Path.Combine(chairFolder, "Стул венский.png")));
        Assert.True(File.Exists(Path.Combine(chairFolder, "images", "Стул венский 01.png")));
        Assert.True(File.Exists(Path.Combine(chairFolder, "Model", "Vienna chair.max")));
        Assert.Null(states[0].Exception);
        Assert.NotNull(states[1].Exception);
        // No folder is left for the lamp, whose download failed.
        Assert.False(Directory.Exists(Path.Combine(folder, "Нордвуд", "Торшер")));
        // Progress is reported once before the first item and once after each, from (0, 3) to (3,
        // 3).
        Assert.Equal(new[] { (0, 3), (1, 3), (2, 3), (3, 3) }, progress);

        // The archive stays in the export folder, and its main model file can be read back from
        // it.
        var mainFile = await app.ArchiveReader.GetMainItemFileAsync(ItemType.Model, Path.Combine(chairFolder, "Стул венский.7z"));
        Assert.Equal(Chair + " Стул венский", System.Text.Encoding.UTF8.GetString(mainFile));

        app.Settings.Token = null;
        // ThrowsAsync<Exception> needs exactly Exception, not a subclass, when the token is null.
        await Assert.ThrowsAsync<Exception>(() => app.Downloader.DownloadItemsAsync(folder, new[] { Chair }, false, false, false, true));
    }

    /// <summary>
    /// Reports at once, on the reporting thread.
    /// </summary>
    private sealed class SyncProgress : IProgress<(int countLoaded, int countAll)>
    {
        /// <summary>
        /// Unlike Progress&lt;T&gt;, which posts callbacks through a synchronization context or the
        /// thread pool, reports arrive in order before DownloadItemsAsync returns. That lets the
        /// list be compared right after the call.
        /// </summary>
        private readonly Action<(int, int)> _report;
        public SyncProgress(Action<(int, int)> report) => _report = report;
        public void Report((int countLoaded, int countAll) value) => _report(value);
    }
}
