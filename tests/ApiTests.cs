using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Library.Api;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Images;
using Library.Api.ItemDownloaderApi;
using Library.Api.Items.Requests;
using Library.Api.Ping;
using Library.Api.Users.Requests;
using Library.Api.Users.Responses;
using Library.Domain.Enums;
using Library.Infrastructure;
using Xunit;

namespace Library.Tests;

/// <summary>
/// Starts the stand-in catalogue server (stubs/CatalogServer) on a free port of 127.0.0.1 for a test class and
/// stops it afterwards; Url is its base address.
/// </summary>
public sealed class CatalogServerFixture : IDisposable
{
    private readonly Process _process;

    public string Url { get; }

    public CatalogServerFixture()
    {
        var port = FreePort();
        Url = $"http://127.0.0.1:{port}/";
        var exe = Path.Combine(Path.GetDirectoryName(typeof(CatalogServerFixture).Assembly.Location), "CatalogServer.exe");
        var onMono = Type.GetType("Mono.Runtime") != null;
        _process = Process.Start(new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? $"\"{exe}\" " : "") + port)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        });
        // The server prints one line once it listens.
        _process.StandardOutput.ReadLine();
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The API client as the program builds it, on the given addresses (the server by default).
    /// </summary>
    public LibraryApiClient Client(params string[] addresses)
    {
        addresses = addresses.Length == 0 ? new[] { Url } : addresses;
        var pingApi = new PingApi();
        return new LibraryApiClient(new BaseUrlProvider(pingApi, addresses), new BaseNewsUrlProvider(pingApi, addresses), new RequestErrorHandler());
    }

    public async Task<string> LoginAsync(string email = null)
    {
        var user = await Client().UsersApi.LoginAsync(new LoginRequest { HardwareId = Guid.NewGuid().ToString(), Email = email, Password = email });
        return user.Result.Token;
    }

    public void Dispose()
    {
        _process.Kill();
        _process.Dispose();
    }
}

public class ApiTests : IClassFixture<CatalogServerFixture>
{
    private const string Chair = "00000000-0000-0000-0000-000000000001";
    private const string Lamp = "00000000-0000-0000-0000-000000000004";
    private readonly CatalogServerFixture _server;
    private readonly LibraryApiClient _api;

    public ApiTests(CatalogServerFixture server)
    {
        _server = server;
        _api = server.Client();
    }

    [Fact]
    public async Task FirstAnsweringAddressIsTheBaseUrl()
    {
        var dead = $"http://127.0.0.1:{CatalogServerFixture.FreePort()}/";
        var found = new BaseUrlProvider(new PingApi(), new[] { dead, _server.Url }, true);
        Assert.Equal(_server.Url, await found.GetBaseUrlAsync());
        Assert.True(await found.IsBaseUrlExistedAsync());

        var none = new BaseUrlProvider(new PingApi(), new[] { dead });
        Assert.False(await none.IsBaseUrlExistedAsync());
        await Assert.ThrowsAsync<InvalidOperationException>(none.GetBaseUrlAsync);
        Assert.True((await new PingApi().PingAsync(dead, TimeSpan.FromSeconds(2), 2, default)).IsFaulted);
    }

    [Fact]
    public async Task CatalogueItemsImagesAndArchives()
    {
        var info = await _api.ItemsApi.GetInfoAsync(categoryId: 1);
        var parts = new List<Library.Api.Items.Responses.ItemResponse>();
        for (var page = 0; page < info.Result.PartsCount; page++)
            parts.AddRange((await _api.ItemsApi.GetPartAsync(page, categoryId: 1)).Result);
        Assert.Equal(info.Result.TotalCount, parts.Select(i => i.Id).Distinct().Count());
        Assert.Contains(parts, i => i.Id == Chair && i.CategoryId == 2);

        var chair = (await _api.ItemsApi.GetItemAsync(Chair)).Result;
        Assert.Equal("Vienna chair", chair.EnglishName);
        Assert.StartsWith("Гнутый бук", (await _api.ItemsApi.GetItemArticleAsync(Chair)).Result.Article);
        Assert.Contains((await _api.ItemsApi.GetItemTagsAsync(Chair)).Result.ItemTags, t => t.Name == "chair");
        Assert.True((await _api.ItemsApi.IsItemExistAsync("Стул венский", 2)).Result.IsItemExist);
        Assert.NotNull((await _api.ItemsApi.GetItemsPropertiesAsync()).Result);

        var link = (await _api.ItemsApi.GetItemLinkAsync(Chair)).Result;
        var archive = Path.GetTempFileName();
        var percents = new List<int>();
        Assert.False((await new ItemDownloaderApi().TryDownloadItemAsync(link.Link, archive, new SyncProgress(percents.Add))).IsFaulted);
        Assert.Equal(link.Hash, CryptoHelper.GetMD5FileHash(File.OpenRead(archive)));
        Assert.Equal(100, percents.Last());

        var images = new ImageApi(new BaseUrlProvider(new PingApi(), new[] { _server.Url }), new RequestErrorHandler());
        var image = Path.GetTempFileName();
        var headers = await images.TryDownloadItemImageByIdAsync(chair.Images[0].Id, image, ImageSize.Large);
        Assert.Equal("image/png", headers.Value["Content-Type"]);
        Assert.Equal(new byte[] { 0x89, (byte)'P' }, File.ReadAllBytes(image).Take(2));
        Assert.False((await images.TryDownloadCategoryImageAsync(2, image)).IsFaulted);
        Assert.True((await images.TryDownloadItemImageAsync("missing", image, ImageSize.Small)).IsFaulted);
    }

    [Fact]
    public async Task SearchByTextColoursAndImage()
    {
        var byText = (await _api.ItemsApi.SearchAsync(searchQuery: "lamp")).Result;
        Assert.Equal(Lamp, byText.First().Id);
        var byColour = (await _api.ItemsApi.SearchAsync(colorIndexes: new[] { 11 })).Result;
        Assert.Equal(Chair, byColour.First().Id);

        var picture = Path.GetTempFileName();
        await new ImageApi(new BaseUrlProvider(new PingApi(), new[] { _server.Url }), new RequestErrorHandler())
            .TryDownloadItemImageAsync(Lamp, picture, ImageSize.Large);
        var byImage = (await _api.ItemsApi.SearchAsync(imageFile: new Pri.LongPath.FileInfo(picture))).Result;
        Assert.Equal(Lamp, byImage.First().Id);
    }

    [Fact]
    public async Task PersonalItemsUploadShareCopyAndDelete()
    {
        var token = await _server.LoginAsync();
        var link = (await _api.PersonalItemsApi.CreateItemLinkAsync(token)).Result;
        using (var web = new WebClient())
            web.UploadData(link, "PUT", new byte[] { 1, 2, 3 });
        var image = Path.GetTempFileName();
        File.WriteAllBytes(image, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });

        var item = await _api.PersonalItemsApi.UploadItemAsync(
            new Library.Api.PersonalItems.Requests.PersonalItemUploadRequest { Name = "Shelf", CategoryId = 1, ItemType = 1, FileLink = link, ItemMaterials = new int[0] },
            new Pri.LongPath.FileInfo(image), new[] { new Pri.LongPath.FileInfo(image) }, token);
        await _api.PersonalItemsApi.DeleteItemLinkAsync(link, token);
        Assert.Equal("Shelf", item.Name);
        Assert.Single(item.Images);
        Assert.Equal(CryptoHelper.GetMD5Hash("\u0001\u0002\u0003"), (await _api.PersonalItemsApi.GetItemLinkAsync(item.Id, token)).Result.Hash);

        Assert.True((await _api.PersonalItemsApi.AddShareAsync(item.Id, token)).Result.CanBeShared);
        Assert.False((await _api.PersonalItemsApi.DeleteShareAsync(item.Id, token)).Result.CanBeShared);
        var copy = (await _api.PersonalItemsApi.AddCopyAsync(item.Id, token)).Result;
        Assert.NotEqual(item.Id, copy.Id);
        Assert.Equal(ResponseStatus.Ok, (await _api.PersonalItemsApi.DeleteItemAsync(item.Id, token)).Status);
        Assert.Equal(new[] { copy.Id }, (await _api.PersonalItemsApi.GetAsync(token)).Result.Select(i => i.Id));
    }

    [Fact]
    public async Task VotesCountPerUser()
    {
        var token = await _server.LoginAsync();
        var before = (await _api.ItemsApi.GetVotingStatusAsync(Lamp, token)).Result;
        var liked = (await _api.ItemsApi.VoteAsync(Lamp, new ItemVoteRequest { Direction = ItemVoteDirection.Like }, token)).Result;
        Assert.Equal(before.Likes + 1, liked.Likes);
        Assert.Equal(ItemVoteDirection.Like, liked.Direction);
        var disliked = (await _api.ItemsApi.VoteAsync(Lamp, new ItemVoteRequest { Direction = ItemVoteDirection.Dislike }, token)).Result;
        Assert.Equal(before.Likes, disliked.Likes);
        Assert.Equal(before.Dislikes + 1, disliked.Dislikes);
    }

    [Fact]
    public async Task CategoriesAndVendors()
    {
        var token = await _server.LoginAsync();
        Assert.Equal(new[] { 2 }, (await _api.CategoriesApi.GetAsync(categoryId: 1)).Result.Select(c => c.Id));
        Assert.Equal("Lighting", (await _api.CategoriesApi.GetAsync(searchQuery: "light")).Result.Single().EnglishName);
        var created = (await _api.CategoriesApi.CreateAsync("Полки", 1, token)).Result;
        Assert.Contains((await _api.CategoriesApi.GetAsync(categoryId: 1)).Result, c => c.Id == created.Id && c.Name == "Полки");
        Assert.Contains((await _api.VendorsApi.GetAsync()).Result, v => v.EnglishName == "Acme");
    }

    [Fact]
    public async Task CollectionsKeepItemsAndShares()
    {
        var owner = await _server.LoginAsync();
        var other = await _server.LoginAsync();
        var collections = _api.CollectionsApi;
        var collection = (await collections.AddCollectionAsync(owner, "Favourites")).Result;
        var added = (await collections.AddItemCollectionAsync(owner, collection.Id, Chair)).Result;
        Assert.Equal(Chair, added.Id);
        Assert.Single(added.Collection.Items);
        Assert.Equal("Chairs", (await collections.EditCollectionAsync(owner, collection.Id, "Chairs")).Result.Name);

        await Assert.ThrowsAsync<SendRequestException<Response<Library.Api.Collections.Responses.CollectionResponse>>>(
            () => collections.AddAccessCollectionAsync(other, collection.Id));
        Assert.True((await collections.AddShareCollectionAsync(owner, collection.Id)).Result.CanBeShared);
        Assert.Equal("Chairs", (await collections.AddAccessCollectionAsync(other, collection.Id)).Result.Name);
        Assert.Contains((await collections.GetCollectionsInfoAsync(other)).Result, c => c.Id == collection.Id);
        var copy = (await collections.AddCopyCollectionAsync(other, collection.Id)).Result;
        Assert.Equal(Chair, copy.Items.Single().Id);
        Assert.Equal(ResponseStatus.Ok, (await collections.DeleteAccessCollectionAsync(other, collection.Id)).Status);
        var missing = await Assert.ThrowsAsync<SendRequestException<Response>>(() => collections.DeleteAccessCollectionAsync(other, collection.Id));
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);

        Assert.Empty((await collections.DeleteAllItemsCollectionAsync(owner, collection.Id)).Result.Items);
        await collections.DeleteCollectionAsync(owner, collection.Id);
        Assert.DoesNotContain((await collections.GetCollectionsAsync(owner)).Result, c => c.Id == collection.Id);
    }

    [Fact]
    public async Task UsersSignInAndBillingAnswersAFreeUser()
    {
        var signIn = (await _api.UsersApi.LoginAsync(new LoginRequest { HardwareId = "hw", Email = "buyer@example.com", Password = "p", Utm = new UtmParameters { Source = "mail" } })).Result;
        var token = signIn.Token;
        var me = (await _api.UsersApi.GetUserAsync(token)).Result;
        Assert.Equal(signIn.Id, me.Id);
        Assert.True(me.IsRegistered);
        Assert.Equal("mail", me.Utm.Source);
        await _api.UsersApi.SetFeatureUsesAsync(token, new SetFeatureUsesRequest { Feature = nameof(UserFeature.TextSearch) });
        var uses = (await _api.UsersApi.SetFeatureUsesAsync(token, new SetFeatureUsesRequest { Feature = nameof(UserFeature.TextSearch) })).Result;
        Assert.Equal(2, uses.Uses.Single(u => u.Feature == UserFeature.TextSearch).Count);
        Assert.Equal(uses.Uses.Count, (await _api.UsersApi.GetFeatureUsesAsync(token)).Result.Uses.Count);
        Assert.Equal("buyer", (await _api.UsersApi.GetPublicPropertiesAsync(me.Id)).Result.Name);

        var subscription = (await _api.SubscriptionsApi.GetSubscriptionAsync(token)).Result;
        Assert.True(subscription.Tariff.IsInitial);
        Assert.True((await _api.SubscriptionsApi.EnableRenewalAsync(token).ContinueWith(t => t.IsFaulted)));
        Assert.False((await _api.SubscriptionsApi.SubscribeAsync(token, 2, (await _api.TariffsApi.GetTariffsAsync(token)).Result.Tariffs[1].TariffTerms[0].Id)).Result.Paid);
        Assert.Null((await _api.SubscriptionsApi.GetDiscountAsync(token)).Result.Discount);
        Assert.Empty((await _api.PurchasesApi.GetActivePurchasesAsync(token)).Result);
        Assert.False((await _api.PurchasesApi.PurchaseAsync(token, new[] { Lamp })).Result.Paid);
        Assert.Equal(subscription.Used + 1, (await _api.ItemsApi.PostDropFreeItemAsync(Chair, token)).Result.Used);
        Assert.NotEmpty((await _api.UserGroupsApi.GetUserGroupsAsync(token, true)).Result);

        var handler = new RequestErrorHandler();
        var unauthorized = 0;
        handler.OnUnauthorizedError += (_, _) => unauthorized++;
        var pingApi = new PingApi();
        var client = new LibraryApiClient(new BaseUrlProvider(pingApi, new[] { _server.Url }), new BaseNewsUrlProvider(pingApi, new[] { _server.Url }), handler);
        await Assert.ThrowsAsync<SendRequestException<Response<UserResponse>>>(() => client.UsersApi.GetUserAsync("unknown"));
        Assert.Equal(1, unauthorized);
    }

    [Fact]
    public async Task AiHelpersAnswerJsonText()
    {
        var token = await _server.LoginAsync();
        Assert.Equal("Wooden chair.", (await _api.GptFeaturesApi.GetImprovePrompt(token, "  wooden   chair")).Result.Text);
        var analysed = (await _api.GptFeaturesApi.GetAnalyzeImage(token, "oak chair", "", "", null, 8)).Result.Text;
        Assert.Contains("oak", Newtonsoft.Json.Linq.JObject.Parse(analysed).Value<string>("Tags"));
        Assert.Contains("\"VendorId\":1", (await _api.GptFeaturesApi.GetAnalyzeVendor(token, "Acme sofa", "", "", null)).Result.Text);
    }

    [Fact]
    public async Task ComplaintsAreKeptOncePerItem()
    {
        var token = await _server.LoginAsync();
        var complaint = (await _api.ComplaintsApi.AddAsync(Chair, 2, "broken", token)).Result;
        Assert.Equal("broken", (await _api.ComplaintsApi.GetAsync(Chair, token)).Result.Description);
        Assert.Equal(2, complaint.Type);
        var again = await Assert.ThrowsAsync<SendRequestException<Response<Library.Api.Complaints.Responses.ComplaintResponse>>>(
            () => _api.ComplaintsApi.AddAsync(Chair, 2, "again", token));
        Assert.Equal(HttpStatusCode.Conflict, again.StatusCode);
    }

    [Fact]
    public async Task UpdateInfoAndManifest()
    {
        var update = await _api.UpdateApi.GetUpdateInfoAsync("user@example.com");
        Assert.False(string.IsNullOrEmpty(update.Version));
        using var web = new WebClient();
        Assert.NotEmpty(web.DownloadData(new Uri(new Uri(_server.Url), update.Path)));
        Assert.Equal(update.Version, (await _api.ModelsApi.GetManifestAsync("setup")).Version);
    }

    /// <summary>
    /// Reports on the calling thread, so every report is seen before the download returns.
    /// </summary>
    private sealed class SyncProgress : IProgress<int>
    {
        private readonly Action<int> _report;
        public SyncProgress(Action<int> report) => _report = report;
        public void Report(int value) => _report(value);
    }
}
