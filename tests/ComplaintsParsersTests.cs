/*
 * Exercises three areas of the app through one Composition built on the URL of the catalogue
 * server fixture. The first area is sending and reading complaints under different tokens. The
 * second is the status of a personal item after a subscription update on a freshly started cache.
 * The third is the scene parsers, which read a saved version and a face count from bytes. Each
 * test instance gets its own temp folder from a field initializer, and Dispose deletes it
 * recursively. Settings.Token is swapped between calls, so the order of steps within a test
 * matters.
 */
using System.IO;
using System.Text;
using Library.Domain.Models;
using Library.Example;
using Library.Logic.Complaints;
using Library.Logic.Exceptions;
using Library.Logic.MaxVersionParser;
using Library.Logic.TrianglesNumberParser;
using Xunit;

namespace Library.Tests;

public class ComplaintsParsersTests : IDisposable, IClassFixture<DataFolderFixture>, IClassFixture<CatalogServerFixture>
{
    private const string Chair = "00000000-0000-0000-0000-000000000001";
    private const string Oak = "00000000-0000-0000-0000-000000000005";
    private const string Shelf = "00000000-0000-0000-0000-000000000008";
    /// <summary>
    /// Built when each test instance is created, so every test gets a fresh uniquely named folder.
    /// Dispose removes it with all its contents.
    /// </summary>
    private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "parsers-" + Guid.NewGuid())).FullName;
    private readonly CatalogServerFixture _server;
    private readonly Composition _app;

    public ComplaintsParsersTests(DataFolderFixture data, CatalogServerFixture server)
    {
        _server = server;
        // The composition talks to the server fixture, so logins, complaints and subscription
        // updates all go to the same catalogue, which the whole class shares.
        _app = new Composition(server.Url);
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task ComplaintIsSentOnceAndReadBack()
    {
        var complaints = _app.Complaints;
        _app.Settings.Token = await _server.LoginAsync("complainer@example.com");

        // The first complaint for an item succeeds. A second one for the same item fails with
        // ComplaintAlreadyExistsException even though its type differs, so uniqueness is per item,
        // not per type.
        Assert.False((await complaints.AddAsync(Chair, (ComplaintType)2, "Broken archive")).IsFaulted);
        Assert.IsType<ComplaintAlreadyExistsException>((await complaints.AddAsync(Chair, (ComplaintType)1, "Again")).Exception);
        var complaint = (await complaints.GetAsync(Chair)).Value;
        Assert.Equal((2, "Broken archive"), (complaint.Type, complaint.Description));
        // An item with no complaint gives a result carrying a not-found exception rather than
        // throwing.
        Assert.IsType<ComplaintProviderNotFoundException>((await complaints.GetAsync(Oak)).Exception);

        // The steps run in this order: an unrecognised token fails with
        // ComplaintProviderException, then a null token gives a result whose exception carries the
        // login message asserted below.
        _app.Settings.Token = "unknown-token";
        Assert.IsType<ComplaintProviderException>((await complaints.AddAsync(Oak, (ComplaintType)2, "Anonymous")).Exception);
        _app.Settings.Token = null;
        Assert.Equal("You need to login for send complaint", (await complaints.AddAsync(Oak, (ComplaintType)2, "Signed out")).Exception.Message);
    }

    [Fact]
    public async Task PersonalItemsWithinTheTariffStayUsable()
    {
        // The program's joining, on a new cache database, hooks the personal item handler at start.
        await _app.Database.RemoveFileDbAsync();
        _app.Settings.LibraryPath = _folder;
        _app.Settings.Token = await _server.LoginAsync("user@example.com");

        // StartAsync runs only after LibraryPath and Token are set, so the start works against the
        // temp folder and the logged-in user.
        Assert.False((await _app.StartAsync()).IsFaulted);
        Assert.False((await _app.Update.UpdateAllAsync("user@example.com", _app.Settings.Token)).IsFaulted);
        // The free tariff allows five personal items: the one personal item is usable again after
        // a subscription change.
        var shelf = (await _app.Items.GetItemsAsync()).Value.Single(item => item.Id == Shelf);
        shelf.ActiveStatus = ItemActiveStatus.Disable;
        await _app.Subscription.UpdateSubscriptionAsync();
        // The status changes some time after the subscription update, so the loop polls up to 50
        // times at 100 ms each, about five seconds, before the final assert.
        for (var i = 0; i < 50 && shelf.ActiveStatus != ItemActiveStatus.CanDrop; i++)
            await Task.Delay(100);
        Assert.Equal(ItemActiveStatus.CanDrop, shelf.ActiveStatus);
    }

    [Fact]
    public async Task ParsersReadMaxVersionOfCachedSceneAndTriangles()
    {
        await _app.CacheFolder.SetFolderAsync(_folder);
        var parser = new MaxVersionParser(_app.Files, _app.Paths, _app.ItemPaths, _app.CacheFolder);
        // The version line carries a comma after the number, and there are two Faces lines. The
        // triangle parser is expected to return 1200, from the first line, not 7.
        var scene = "Scene\r\nSaved As Version: 24,5\r\nFaces:   1200\r\nFaces: 7\r\n";
        Directory.CreateDirectory(Path.Combine(_folder, "Cache", "m1", "Model"));
        File.WriteAllText(Path.Combine(_folder, "Cache", "m1", "Model", "chair.max"), scene);

        // The model file sits under Cache/<id>/Model in the cache folder, and the version 24
        // written in it is expected back as 2022. A NotCached state gives null, and so does an id
        // with no folder.
        Assert.Equal(2022, await parser.ParseVersionAsync(new ModelItem { Id = "m1", Type = ItemType.Model, State = ItemState.Cached }));
        Assert.Null(await parser.ParseVersionAsync(new ModelItem { Id = "m1", Type = ItemType.Model, State = ItemState.NotCached }));
        Assert.Null(await parser.ParseVersionAsync(new ModelItem { Id = "m2", Type = ItemType.Model, State = ItemState.Cached }));
        Assert.Null(parser.ParseVersion(Encoding.UTF8.GetBytes("Saved As Version: none")));
        Assert.Equal(1200, new TrianglesNumberParser().ParseNumber(Encoding.UTF8.GetBytes(scene)));
        // A face count too large for an int gives null rather than overflowing, and null input
        // gives null too.
        Assert.Null(new TrianglesNumberParser().ParseNumber(Encoding.UTF8.GetBytes("Faces: 99999999999")));
        Assert.Null(new TrianglesNumberParser().ParseNumber(null));
    }
}
