/*
 * Integration tests that drive the application's service layer against a local catalogue server
 * provided by the class fixture. The constructor builds a Composition from the fixture's URL, and
 * each test takes its services from it. Logins go through the fixture and return tokens that the
 * authorised calls pass along. Each service call returns a result wrapper, and the tests check its
 * Value, IsFaulted or Exception. The offline test instead builds its own network checker and items
 * service around an unused port.
 */
using System.IO;
using System.Net;
using Library.Domain.DTO;
using Library.Domain.Enums;
using Library.Domain.Models;
using Library.Example;
using Library.Infrastructure.Network;
using Library.Services.Collections;
using Library.Services.CryptHelper;
using Library.Services.Exceptions;
using Library.Services.GptFeatures;
using Library.Services.Items;
using Library.Services.Network;
using Library.Services.PersonalItems.Data;
using Xunit;

namespace Library.Tests;

/// <summary>
/// xUnit creates one CatalogServerFixture for the whole class and hands it to every test instance,
/// so server-side state such as votes, categories and collections is shared across tests.
/// </summary>
public class ServicesTests : IClassFixture<CatalogServerFixture>
{
    /// <summary>
    /// Ids of two catalogue entries; search results and collection contents are compared against
    /// them.
    /// </summary>
    private const string Chair = "00000000-0000-0000-0000-000000000001";
    private const string Lamp = "00000000-0000-0000-0000-000000000004";
    private readonly CatalogServerFixture _server;
    /// <summary>
    /// Rebuilt per test because xUnit constructs the class anew for each test, while the server
    /// behind the URL stays the same.
    /// </summary>
    private readonly Composition _app;

    public ServicesTests(CatalogServerFixture server)
    {
        _server = server;
        _app = new Composition(server.Url);
    }

    /// <summary>
    /// Writes size bytes, all equal to fill, to a new temp file and returns its path; e.g.
    /// TempFile(3 &lt;&lt; 20, 2) gives 3,145,728 bytes of value 2.
    /// </summary>
    private static string TempFile(int size, byte fill)
    {
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, Enumerable.Repeat(fill, size).ToArray());
        return path;
    }

    [Fact]
    public async Task CatalogueReadsMapToDtos()
    {
        var items = _app.ItemsService;
        // The first part (index 0) of category 2 must hold as many items as the info call's
        // TotalCount, so the whole category has to fit in one part.
        var info = (await items.GetInfoAsync(categoryId: 2)).Value;
        var page = (await items.GetPartAsync(0, categoryId: 2)).Value;
        Assert.Equal(info.TotalCount, page.Count);
        var chair = (await items.GetItemAsync(Chair)).Value;
        Assert.Equal(ItemType.Model, chair.ItemType);
        Assert.Equal(ItemAccessStatus.Free, chair.AccessStatus);
        Assert.NotEmpty(chair.AdditionalImages);
        Assert.StartsWith("Гнутый бук", (await items.GetItemArticleAsync(Chair)).Value.Article);
        var tags = (await items.GetItemTagsAsync(Chair)).Value;
        Assert.Contains(tags.ItemTags, t => t.Name == "chair");
        // The chair's own tags include "chair" while CategoryTagsC comes back empty.
        Assert.Empty(tags.CategoryTagsC);
        Assert.True((await items.IsItemExistAsync("Торшер", 3)).Value.IsItemExist);
        Assert.False((await items.GetItemsPropertiesAsync()).IsFaulted);

        // The link's bytes are downloaded over HTTP and hashed with CryptHelper, and the result
        // must equal the Hash the link record carries, tying that hash to the file content.
        var link = (await items.GetItemLinkAsync(Chair)).Value;
        using var web = new WebClient();
        Assert.Equal(link.Hash, new CryptHelper().CalcHash(web.DownloadData(link.Link)));

        // An unknown id does not throw; the failure arrives as an ItemsServiceException on the
        // result.
        var missing = await items.GetItemAsync("missing");
        Assert.IsType<ItemsServiceException>(missing.Exception);
    }

    [Fact]
    public async Task SearchByTextColoursAndImage()
    {
        var items = _app.ItemsService;
        Assert.Equal(Lamp, (await items.SearchAsync(searchQuery: "floor lamp")).Value.First().Id);
        // Colour search takes palette indexes; index 11 must rank the chair first.
        Assert.Equal(Chair, (await items.SearchAsync(colorIndexes: new[] { 11 })).Value.First().Id);
        var picture = Path.GetTempFileName();
        // The chair's large image is saved to a temp file and sent as an image query, so the item
        // must find itself first.
        await _app.ImageApi.TryDownloadItemImageAsync(Chair, picture, ImageSize.Large);
        Assert.Equal(Chair, (await items.SearchAsync(imageFile: picture)).Value.First().Id);
    }

    [Fact]
    public async Task UploadCatalogueAndPersonalItems()
    {
        // Logs in with an account that can upload; the same token serves the catalogue and
        // personal calls below.
        var token = await _server.LoginAsync("author@example.com");
        var archive = TempFile(1000, 7);
        var item = new UploaderModelItem
        {
            Name = "Полка", EnglishName = "Shelf", Type = ItemType.Model, ItemMapping = ItemMapping.Classic, CategoryId = 1, VendorId = 1,
            ItemMaterials = new[] { (ItemMaterial)4 }, Path = archive, Image = TempFile(10, 1),
            // Two images of 3 MB do not fit one 5 MB group, so the second goes in a second request.
            AdditionalImages = new[] { TempFile(3 << 20, 2), TempFile(3 << 20, 3) },
            ItemData = new[] { TempFile(10, 4) },
        };
        // Each progress report is recorded as its three flags joined, e.g. true, true, false
        // becomes "TrueTrueFalse". The expected list then requires exactly three reports: upload
        // started, item sent, item data sent, in that order.
        var steps = new List<string>();
        var uploaded = await _app.ItemsService.UploadItemAsync(item, token,
            p => steps.Add($"{p.IsItemUpload}{p.IsItemSent}{p.IsItemDataSent}"));

        // The result's text is passed as the assertion message, so a failed upload shows it in the
        // test output.
        Assert.False(uploaded.IsFaulted, uploaded.ToString());
        Assert.Equal(new[] { "TrueFalseFalse", "TrueTrueFalse", "TrueTrueTrue" }, steps);
        Assert.Equal(2, uploaded.Value.AdditionalImages.Length);
        Assert.Equal(ItemMapping.Classic, uploaded.Value.ItemMapping);
        // The uploaded item's link must carry the hash of the archive bytes, so the archive
        // reached the server unchanged.
        Assert.Equal(new CryptHelper().CalcHash(File.ReadAllBytes(archive)), (await _app.ItemsService.GetItemLinkAsync(uploaded.Value.Id, token)).Value.Hash);
        Assert.Contains((await _app.ItemsService.GetOwnedAsync(token)).Value, i => i.Id == uploaded.Value.Id);
        Assert.False((await _app.ItemsService.DeleteItemAsync(uploaded.Value.Id, token)).IsFaulted);
        // An upload the server refuses fails.
        Assert.True((await new Library.Logic.Network.SimpleFileUploader(_app.Files).TryUploadFileAsync(_server.Url + "files/temp/unknown", new byte[1])).IsFaulted);

        var personal = _app.PersonalItemsService;
        var personalProgress = new List<PersonalUploadItemProgress>();
        // Reuses the archive and preview image from the catalogue upload for a personal item.
        var shelf = await personal.UploadItemAsync(new PersonalUploaderModelItem { Name = "Моя полка 2", Type = ItemType.Model, CategoryId = 1, Path = archive, Image = item.Image },
            token, personalProgress.Add);
        Assert.False(shelf.IsFaulted, shelf.ToString());
        // Only the final progress report is checked; by then IsItemSent must be set.
        Assert.True(personalProgress.Last().IsItemSent);
        Assert.Equal(new CryptHelper().CalcHash(File.ReadAllBytes(archive)), (await personal.GetItemLinkAsync(shelf.Value.Id, token)).Value.Hash);

        // The rename bypasses PersonalItemsService and calls the API directly. The new name is
        // what IsItemExistAsync then finds in category 1.
        var updated = await _app.Api.PersonalItemsApi.UpdateItemModelAsync(shelf.Value.Id, new Library.Api.PersonalItems.Requests.PersonalItemUploadRequest { Name = "Полка" }, null, token);
        Assert.Equal("Полка", updated.Name);
        Assert.True((await personal.AddShareAsync(shelf.Value.Id, token)).Value.CanBeShared);
        Assert.False((await personal.DeleteShareAsync(shelf.Value.Id, token)).Value.CanBeShared);
        // The copy outlives the deletion of its source. Afterwards the personal list holds exactly
        // the copy's id, and fetching the source fails.
        var copy = (await personal.AddCopyAsync(shelf.Value.Id, token)).Value;
        Assert.True((await personal.IsItemExistAsync("Полка", 1, token)).Value.IsItemExist);
        Assert.False((await personal.DeleteItemAsync(shelf.Value.Id, token)).IsFaulted);
        Assert.Equal(new[] { copy.Id }, (await personal.GetAsync(token)).Value.Select(i => i.Id));
        Assert.True((await personal.GetItemAsync(shelf.Value.Id, token)).IsFaulted);
    }

    [Fact]
    public async Task VotesChangeTheStatus()
    {
        var token = await _server.LoginAsync();
        var items = _app.ItemsService;
        // The like is checked against the count read just before it, so likes from other tests do
        // not matter; voting Empty then clears the direction.
        var before = (await items.GetVotingStatusAsync(Chair, token)).Value;
        var after = (await items.VoteAsync(Chair, ItemVoteDirection.Like, token)).Value;
        Assert.Equal(before.Likes + 1, after.Likes);
        Assert.Equal(ItemVoteDirection.Empty, (await items.VoteAsync(Chair, ItemVoteDirection.Empty, token)).Value.Direction);
    }

    [Fact]
    public async Task CategoriesAndVendors()
    {
        var token = await _server.LoginAsync();
        var categories = _app.CategoriesService;
        // Creating with a token succeeds and the new category shows in the list read with argument
        // 1; the same create without a token fails.
        Assert.False((await categories.CreateAsync("Кресла", 1, token)).IsFaulted);
        Assert.Contains((await categories.GetAsync(token, 1)).Value, c => c.Name == "Кресла");
        // A partial search query must match exactly one category, whose id is 3.
        Assert.Equal(3, (await categories.GetAsync(searchQuery: "освещ")).Value.Single().Id);
        Assert.True((await categories.CreateAsync("Без входа", 1)).IsFaulted);
        // The vendor list is compared by English name in exact order.
        Assert.Equal(new[] { "Acme", "Nordwood" }, (await _app.VendorsService.GetAsync()).Value.Select(v => v.EnglishName));
    }

    [Fact]
    public async Task CollectionsEveryOperation()
    {
        // Two separate logins let one account own the collection and the other gain access to it.
        var owner = await _server.LoginAsync();
        var member = await _server.LoginAsync();
        var collections = _app.CollectionsService;
        var created = (await collections.AddCollectionAsync(owner, "Гостиная")).Value;
        Assert.Equal("Зал", (await collections.EditCollectionAsync(owner, created.Id, "Зал")).Value.Name);
        Assert.Equal(Chair, (await collections.AddItemCollectionAsync(owner, created.Id, Chair)).Value.Id);
        // A personal item that belongs to yet another account; adding it to, or removing it from,
        // the owner's collection must fail.
        var personalId = (await _app.Api.PersonalItemsApi.GetAsync(await _server.LoginAsync("user@example.com"))).Result.First().Id;
        Assert.True((await collections.AddPersonalItemCollectionAsync(owner, created.Id, personalId)).IsFaulted);
        Assert.Equal(created.Id, (await collections.GetCollectionInfoAsync(owner, created.Id)).Value.Id);
        Assert.Contains((await collections.GetCollectionsInfoAsync(owner)).Value, c => c.Id == created.Id);

        // Sharing must succeed before the member gains access, and access returns the collection
        // under its edited name.
        Assert.True((await collections.AddShareCollectionAsync(owner, created.Id)).Value.CanBeShared);
        Assert.Equal("Зал", (await collections.AddAccessCollectionAsync(member, created.Id)).Value.Name);
        var copy = (await collections.AddCopyCollectionAsync(member, created.Id)).Value;
        Assert.Equal(Chair, copy.Items.Single().Id);
        // Removing access twice: the first call succeeds and the second reports not found.
        Assert.False((await collections.DeleteAccessCollectionAsync(member, created.Id)).IsFaulted);
        Assert.IsType<CollectionsServiceNotFoundException>((await collections.DeleteAccessCollectionAsync(member, created.Id)).Exception);
        Assert.False((await collections.DeleteShareCollectionAsync(owner, created.Id)).Value.CanBeShared);

        Assert.Empty((await collections.DeleteItemCollectionAsync(owner, created.Id, Chair)).Value.Items);
        await collections.AddItemCollectionAsync(owner, created.Id, Lamp);
        // The lamp is added only so that clearing all items has something to remove.
        Assert.Empty((await collections.DeleteAllItemsCollectionAsync(owner, created.Id)).Value.Items);
        Assert.True((await collections.DeletePersonalItemCollectionAsync(owner, created.Id, personalId)).IsFaulted);
        Assert.False((await collections.DeleteCollectionAsync(owner, created.Id)).IsFaulted);
        Assert.DoesNotContain((await collections.GetCollectionsAsync(owner)).Value, c => c.Id == created.Id);
        // After deletion the collection is missing from the list, and a direct read fails with not
        // found.
        Assert.IsType<CollectionsServiceNotFoundException>((await collections.GetCollectionAsync(owner, created.Id)).Exception);
    }

    [Fact]
    public async Task AiHelpersParseTheirAnswers()
    {
        var token = await _server.LoginAsync();
        var gpt = _app.GptFeaturesService;
        // "oak table" must come back as "Oak table.", and a blank prompt is refused as a fault.
        Assert.Equal("Oak table.", (await gpt.GetImprovePrompt(token, "oak table")).Value);
        Assert.True((await gpt.GetImprovePrompt(token, " ")).IsFaulted);
        // In materials mode the parsed answer fills Materials and leaves Tags null.
        var image = (await gpt.GetAnalyzeImage(token, "oak chair", "", "", null, N8NConstants.AnalyzeImage.MaterialsMode)).Value;
        Assert.Null(image.Tags);
        Assert.NotEmpty(image.Materials);
        Assert.Equal(2, (await gpt.GetAnalyzeVendor(token, "nordwood table", "", "", null)).Value.VendorId);
        Assert.Equal(3, (await gpt.GetAnalyzeCategory(token, "floor lamp", "", "", null)).Value.CategoryId);
    }

    [Fact]
    public async Task NetworkStateAndHashes()
    {
        var network = _app.Network;
        var states = new List<bool>();
        // Every state-change event is recorded. Across both checks exactly one event, with
        // IsConnected true, is expected.
        network.OnNetworkStateChanged += (_, e) => states.Add(e.IsConnected);
        Assert.True(await network.GetIsConnectedAsync());
        Assert.True(await network.RefreshAndGetIsConnectedAsync(TimeSpan.FromSeconds(5)));
        Assert.Equal(new[] { true }, states);

        var crypt = new CryptHelper();
        // The expected value is the MD5 digest of "abc" in lowercase hex, which pins CalcHash to
        // that algorithm and format.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", crypt.CalcHash(new byte[] { (byte)'a', (byte)'b', (byte)'c' }));
    }

    [Fact]
    public async Task OfflineCallsFailWithoutRequests()
    {
        // FreePort gives a port with nothing listening on it, so the checker reports no
        // connection.
        var offline = new NetworkCheckService(new NetworkChecker(new Uri($"http://127.0.0.1:{CatalogServerFixture.FreePort()}/")));
        Assert.False(await offline.GetIsConnectedAsync());
        // ItemsService is assembled by hand around the offline checker, with null for one
        // dependency. GetItemAsync must then fail with the network error message.
        var result = await new ItemsService(_app.Api.ItemsApi, new CryptHelper(), _app.Files, null, offline, _app.ApplicationInfo).GetItemAsync(Chair);
        Assert.Equal("Network connection error.", result.Exception.Message);
    }
}
