// Stand-in for the desktop program's handler of "Hamster:" links: downloads the linked item from the catalogue server and records its download state in the registry, as the program does.
using System.Net;
using System.Web;
using Library._3dsMax.Logic;
using Library.Api;
using Library.Api.BaseUrl;
using Library.Api.Ping;
using Library.Domain.Models;
using Library.Infrastructure.IO;
using Library.Logic.RegistrySettingsProvider;
using Library.OS.Registry;
using Library.Services.CryptHelper;

namespace LinkOpener;

public static class Program
{
    /// <summary>
    /// Arguments: the link ("Hamster://DownloadItem?id=..."), then the catalogue server's address.
    /// Other commands are left unanswered.
    /// </summary>
    public static int Main(string[] args)
    {
        var link = new Uri(args[0]);
        if (!link.Host.Equals(DownloadItemService.DownloadItemCommand, StringComparison.OrdinalIgnoreCase))
        {
            return 1;
        }

        var id = HttpUtility.ParseQueryString(link.Query)["id"];
        var settings = new RegistrySettingsProvider(new PathProvider(new DirectoryProvider()), new RegistryProvider());
        settings.SetItemDownloadState(id, ItemDownloadState.Started);
        var isDownloaded = DownloadAsync(args[1], id).GetAwaiter().GetResult();
        settings.SetItemDownloadState(id, isDownloaded ? ItemDownloadState.Success : ItemDownloadState.Failed);
        return 0;
    }

    /// <summary>
    /// Fetches the item's archive link, downloads the archive and checks it against the link's hash.
    /// </summary>
    private static async Task<bool> DownloadAsync(string server, string id)
    {
        try
        {
            var pingApi = new PingApi();
            var api = new LibraryApiClient(new BaseUrlProvider(pingApi, new[] { server }), new BaseNewsUrlProvider(pingApi, new[] { server }), new RequestErrorHandler());
            var itemLink = (await api.ItemsApi.GetItemLinkAsync(id).ConfigureAwait(false)).Result;
            using var webClient = new WebClient();
            var archive = await webClient.DownloadDataTaskAsync(itemLink.Link).ConfigureAwait(false);
            return new CryptHelper().CalcHash(archive) == itemLink.Hash;
        }
        catch
        {
            return false;
        }
    }
}
