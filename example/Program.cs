using System.IO;
using System.Web;
using Library._3dsMax.Logic;
using Library.Common;
using Library.Domain.Models;
using Library.Infrastructure.Extensions;

namespace Library.Example;

/// <summary>
/// Runs the jobs once from the program's joining: finds the server, signs in, refreshes the caches,
/// lists categories and items, searches, downloads one item into the cache and extracts it.
/// Given "update" it runs the update job to its end instead; given the program's link
/// "Hamster://DownloadItem?id=&lt;id&gt;" it answers the link, as the program registered for the scheme does.
/// Usage: Library.Example.exe &lt;server address&gt; [update | link]
/// </summary>
public static class Program
{
    private const string Email = "user@example.com";

    public static async Task<int> Main(string[] args)
    {
        var app = new Composition(args[0]);
        Console.WriteLine($"Server: {(await app.BaseUrl.IsBaseUrlExistedAsync() ? await app.BaseUrl.GetBaseUrlAsync() : "none")}");

        if (args.Length > 1 && args[1] == "update")
            return await UpdateAsync(app);
        if (args.Length > 1 && args[1].StartsWith(ConfigurationTokens.CommandPrefix, StringComparison.OrdinalIgnoreCase))
            return await DownloadLinkAsync(app, new Uri(args[1]));

        var login = await app.Api.UsersApi.LoginAsync(new Api.Users.Requests.LoginRequest { Email = Email, Password = Email, HardwareId = await new Infrastructure.Identity.IdentityProvider(new Infrastructure.Identity.HardwareParametersProvider()).GetHardwareIdAsync() });
        app.Settings.Email = Email;
        app.Settings.Token = login.Result.Token;
        Check("Start", await app.StartAsync());
        Check("Refresh", await app.Update.UpdateAllAsync(Email, app.Settings.Token));

        var categories = (await app.Categories.GetAllItemsAsync()).GetValueOrThrow();
        Console.WriteLine($"Categories: {string.Join(", ", categories.Select(category => category.Name))}");
        var items = (await app.Selector.GetItemsWithoutSortingAsync()).GetValueOrThrow();
        foreach (var item in items)
            Console.WriteLine($"  {item.Id} {item.Name} ({item.Type}, {item.AccessStatus}, {item.State})");

        var found = (await app.ItemsService.SearchAsync(app.Settings.Token, null, "chair", null, null)).GetValueOrThrow();
        Console.WriteLine($"Search \"chair\": {string.Join(", ", found.Select(hit => hit.Id))}");

        var free = items.First(item => item.IsFree && item.Type == ItemType.Model);
        await app.Queue.AddTaskAsync(free, true);
        var folder = (await app.ItemPaths.GetPathAsync(free)).GetValueOrThrow();
        Console.WriteLine($"Downloaded {free.Name}: {free.State}");
        if (app.Directories.Exists(folder))
            Console.WriteLine($"Files: {string.Join(", ", app.Directories.GetFiles(folder, "*", SearchOption.AllDirectories).Select(app.Paths.GetFileName))}");
        return free.State == ItemState.Cached ? 0 : 1;
    }

    private static async Task<int> UpdateAsync(Composition app)
    {
        var update = (await app.UpdateChecker.GetUpdateInfoAsync(null)).GetValueOrThrow();
        Console.WriteLine($"Update {update.Version}: {update.Path}");
        await app.Updater.DownloadAndExecuteAsync(update.Version, update.Path, new Progress<int>(), CancellationToken.None);
        return 1;
    }

    /// <summary>
    /// Answers "Hamster://DownloadItem?id=&lt;id&gt;" for the waiting DownloadItemService: the item is
    /// downloaded into the cache for the signed-in user kept in the settings, and its state recorded.
    /// </summary>
    private static async Task<int> DownloadLinkAsync(Composition app, Uri link)
    {
        if (!link.Host.Equals(DownloadItemService.DownloadItemCommand, StringComparison.OrdinalIgnoreCase))
            return 1;
        var id = HttpUtility.ParseQueryString(link.Query)["id"];
        app.Settings.SetItemDownloadState(id, ItemDownloadState.Started);
        var state = ItemDownloadState.Failed;
        try
        {
            if (!(await app.StartAsync()).IsFaulted)
            {
                var item = await app.Items.GetItemByIdAsync(id);
                if (!item.IsFaulted)
                {
                    // The link answers of the one program take turns across processes, on a lock file of
                    // their own: each reads the stored daily count once and stores its own.
                    using (OS.Registry.RegistryProvider.LockFile(app.Paths.Combine(app.Paths.GetLocalAppDataWithFolderPath(), "links.lock")))
                        await app.Queue.AddTaskAsync(item.Value, true);
                    state = item.Value.State == ItemState.Cached ? ItemDownloadState.Success : state;
                }
            }
        }
        finally
        {
            // A download that throws (a reached limit) still ends the wait, as failed.
            app.Settings.SetItemDownloadState(id, state);
        }

        Console.WriteLine($"Link {id}: {state}");
        return state == ItemDownloadState.Success ? 0 : 1;
    }

    private static void Check(string step, Infrastructure.TryResult result)
    {
        Console.WriteLine($"{step}: {(result.IsFaulted ? result.Exception.Message : "ok")}");
        if (result.IsFaulted)
            Environment.Exit(1);
    }
}
