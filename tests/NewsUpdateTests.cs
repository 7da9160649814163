using System.IO;
using Library.Analytics.Impl.Amplitude.Providers;
using Library.Analytics.Google;
using Library.Api.BaseUrl;
using Library.Api.Ping;
using Library.Common;
using Library.Data.Database;
using Library.Infrastructure.IO;
using Library.Infrastructure.Network;
using Library.Logic.ExceptionHandler;
using Library.Logic.Helpers;
using Library.Logic.Logger;
using Library.Logic.Network;
using Library.Logic.News;
using Library.Logic.RegistrySettingsProvider;
using Library.Logic.ShellExecutor;
using Library.Logic.Updater;
using Library.Logic.Updater.Builders;
using Library.Logic.Updater.Checkers;
using Library.Logic.Users;
using Library.OS.Registry;
using Library.Services.ApplicationInfo;
using Library.Services.ApplicationInfo.Models;
using Library.Services.Network;
using Library.Services.News;
using Library.Wpf.PartedText.Builders;
using Library.Wpf.PartedText.TextParts;
using Microsoft.Win32;
using Xunit;

namespace Library.Tests;

public class NewsUpdateTests : IClassFixture<CatalogServerFixture>
{
    private readonly CatalogServerFixture _server;
    private readonly DirectoryProvider _directories = new();
    private readonly RegistryProvider _registry = new();
    private readonly RegistrySettingsProvider _settings;

    public NewsUpdateTests(CatalogServerFixture server)
    {
        _server = server;
        _settings = new RegistrySettingsProvider(new PathProvider(_directories), _registry);
    }

    private static string Text(NewsInfo news) => string.Concat(news.EnglishDescription.Cast<TextPart>().Select(part => part.Text));

    [Fact]
    public async Task NewsAreFetchedSplitAndFilledForAUserTheServerDoesNotKnow()
    {
        var api = _server.Client();
        // The installer's name carries the campaign source "partner".
        _registry.TrySetValue(RegistryTokens.RegistrySettingsKey, "InstallerFullPath", "/tmp/Hamster_cGFydG5lcn5kZXNrdG9wfnNwcmluZ35+.exe", RegistryValueKind.String);
        _settings.Token = "unknown-token";
        _settings.LastNewsIndex = 0;
        var provider = new NewsProvider(new NewsService(api.NewsApi, new NetworkCheckService(new NetworkChecker(new Uri(_server.Url + "generate_204")))),
            new UserProvider(api.UsersApi, _settings), new PartedTextBuilder(), new BaseNewsUrlProvider(new PingApi(), new[] { _server.Url }),
            new UtmParametersProvider(new PathProvider(_directories), _registry), _settings);

        var news = (await provider.GetNewsAsync()).Value;
        // Critical first, then the newest; the site-only item is left out.
        Assert.Equal(new[] { 6, 4, 1 }, news.ModalNewsInfos.Select(n => n.Index));
        Assert.Equal(2, Assert.Single(news.PopupNewsInfos).Index);
        Assert.Equal(3, Assert.Single(news.HorizontalNewsInfos).Index);
        Assert.Equal("Welcome! Your code: 000000", Text(news.ModalNewsInfos[2]));
        Assert.Equal("For partners: " + EncryptedCodeHelper.CreateEncryptedCode("000000"), Text(news.ModalNewsInfos[0]));
        Assert.Equal(_server.Url + "files/news.png", news.ModalNewsInfos[0].Image);
        Assert.Equal("news/6", Assert.Single(news.ModalNewsInfos[0].Buttons).Uri);

        var maintenance = (await provider.GetMaintenanceNewsAsync()).Value;
        Assert.True(maintenance.IsMaintenance);
        Assert.Equal("Maintenance", Text(maintenance));

        _settings.LastNewsIndex = 6;
        Assert.True((await provider.GetNewsAsync()).IsFaulted);
        Assert.True((await provider.GetMaintenanceNewsAsync()).IsFaulted);
    }

    [Fact]
    public async Task UpdateIsCheckedAndItsInstallerDownloaded()
    {
        var api = _server.Client();
        var files = new FileProvider(_directories);
        var paths = new PathProvider(_directories);
        var tracker = new GoogleTracker();
        var exceptionHandler = new ExceptionHandler(new Logger(files, paths, tracker, _directories));
        UpdateChecker Checker(string probe) => new(api.UpdateApi, new BaseUrlProvider(new PingApi(), new[] { _server.Url }),
            new UpdateInfoBuilder(new VersionInfoBuilder()), new NetworkCheckService(new NetworkChecker(new Uri(probe))), exceptionHandler);

        var update = (await Checker(_server.Url + "generate_204").GetUpdateInfoAsync("user@example.com")).Value;
        Assert.Equal("2.1.0.0", update.Version.ToString());
        Assert.Equal("New version\nBug fixes", update.EnglishDescription);
        Assert.Equal(_server.Url + "files/setup.exe", update.Path);
        var needed = new UpdateNeededChecker();
        Assert.True(needed.CheckIsUpdateNeeded(new VersionInfo(2, 0, 9, 9), update));
        Assert.False(needed.CheckIsUpdateNeeded(new VersionInfo(2, 1, 0, 0), update));
        Assert.True((await Checker($"http://127.0.0.1:{CatalogServerFixture.FreePort()}/").GetUpdateInfoAsync(null)).IsFaulted);

        var installer = Path.Combine(Path.GetTempPath(), $"setup-{Guid.NewGuid()}.exe");
        var downloader = new FileDownloader(files);
        Assert.False((await downloader.TryDownloadFileAsync(update.Path, installer)).IsFaulted);
        Assert.StartsWith("MZ", File.ReadAllText(installer));
        File.Delete(installer);

        // A failed download is handled (logged and tracked) and nothing is run; the database and
        // product analytics are not reached.
        var provider = new UpdateProvider(new SqliteDatabase(paths, files, _directories), paths, tracker, new ShellExecutor(), downloader, null,
            exceptionHandler, new ApplicationInfoProvider(new EntryAssemblyProvider()));
        await provider.DownloadAndExecuteAsync(update.Version, _server.Url + "files/missing-setup.exe");
        Assert.Contains(tracker.Events, e => e.Category == "exception" && e.Action == "unexpected");
    }
}
