/*
 * Checks the news feed, the update checker and the file downloaders against the catalog server
 * fixture, and also against a local HttpListener that ignores ranges and sends no length. Each
 * test instance builds one Composition from the fixture's URL. The news test writes a registry
 * value and settings on it before fetching. Downloaded files go to temporary paths that the tests
 * delete.
 */
using System.IO;
using Library.Common;
using Library.Example;
using Library.Infrastructure.Network;
using Library.Logic.Helpers;
using Library.Logic.Network;
using Library.Logic.News;
using Library.Logic.Updater.Builders;
using Library.Logic.Updater.Checkers;
using Library.Services.ApplicationInfo.Models;
using Library.Services.Network;
using Library.Wpf.PartedText.TextParts;
using Microsoft.Win32;
using Xunit;

namespace Library.Tests;

public class NewsUpdateTests : IClassFixture<CatalogServerFixture>
{
    private readonly CatalogServerFixture _server;
    private readonly Composition _app;

    public NewsUpdateTests(CatalogServerFixture server)
    {
        _server = server;
        _app = new Composition(server.Url);
    }

    /// <summary>
    /// Joins the text parts of the English description into one string for comparison.
    /// </summary>
    private static string Text(NewsInfo news) => string.Concat(news.EnglishDescription.Cast<TextPart>().Select(part => part.Text));

    [Fact]
    public async Task NewsAreFetchedSplitAndFilledForAUserTheServerDoesNotKnow()
    {
        // The installer's name carries the campaign source "partner".
        _app.Registry.TrySetValue(RegistryTokens.RegistrySettingsKey, "InstallerFullPath", "/tmp/Hamster_cGFydG5lcn5kZXNrdG9wfnNwcmluZ35+.exe", RegistryValueKind.String);
        _app.Settings.Token = "unknown-token";
        // With LastNewsIndex 0 every returned index counts; setting it to 6, the highest index
        // listed, later makes both requests fault.
        _app.Settings.LastNewsIndex = 0;
        var provider = _app.News;

        var news = (await provider.GetNewsAsync()).Value;
        // Critical first, then the newest; the site-only item is left out.
        Assert.Equal(new[] { 6, 4, 1 }, news.ModalNewsInfos.Select(n => n.Index));
        Assert.Equal(2, Assert.Single(news.PopupNewsInfos).Index);
        Assert.Equal(3, Assert.Single(news.HorizontalNewsInfos).Index);
        // By the order asserted above, modal entry 2 is news 1 and entry 0 is news 6; code 000000
        // appears plainly in one and through EncryptedCodeHelper in the other.
        Assert.Equal("Welcome! Your code: 000000", Text(news.ModalNewsInfos[2]));
        Assert.Equal("For partners: " + EncryptedCodeHelper.CreateEncryptedCode("000000"), Text(news.ModalNewsInfos[0]));
        Assert.Equal(_server.Url + "files/news.png", news.ModalNewsInfos[0].Image);
        Assert.Equal("news/6", Assert.Single(news.ModalNewsInfos[0].Buttons).Uri);

        var maintenance = (await provider.GetMaintenanceNewsAsync()).Value;
        Assert.True(maintenance.IsMaintenance);
        Assert.Equal("Maintenance", Text(maintenance));

        _app.Settings.LastNewsIndex = 6;
        Assert.True((await provider.GetNewsAsync()).IsFaulted);
        Assert.True((await provider.GetMaintenanceNewsAsync()).IsFaulted);
    }

    [Fact]
    public async Task UpdateIsCheckedAndItsInstallerDownloaded()
    {
        var update = (await _app.UpdateChecker.GetUpdateInfoAsync("user@example.com")).Value;
        Assert.Equal("2.1.0.0", update.Version.ToString());
        Assert.Equal("New version\nBug fixes", update.EnglishDescription);
        Assert.Equal(_server.Url + "files/setup.exe", update.Path);
        var needed = new UpdateNeededChecker();
        Assert.True(needed.CheckIsUpdateNeeded(new VersionInfo(2, 0, 9, 9), update));
        Assert.False(needed.CheckIsUpdateNeeded(new VersionInfo(2, 1, 0, 0), update));
        // Offline: the network probe answers nowhere.
        var offline = new NetworkCheckService(new NetworkChecker(new Uri($"http://127.0.0.1:{CatalogServerFixture.FreePort()}/")));
        // Built by hand with the offline service, the checker faults instead of asking the server.
        Assert.True((await new UpdateChecker(_app.Api.UpdateApi, _app.BaseUrl, new UpdateInfoBuilder(new VersionInfoBuilder()), offline, _app.ExceptionHandler)
            .GetUpdateInfoAsync(null)).IsFaulted);

        var installer = Path.Combine(Path.GetTempPath(), $"setup-{Guid.NewGuid()}.exe");
        Assert.False((await new FileDownloader(_app.Files).TryDownloadFileAsync(update.Path, installer)).IsFaulted);
        // Windows executables begin with the MZ header, so the installer bytes came through
        // intact.
        Assert.StartsWith("MZ", File.ReadAllText(installer));
        File.Delete(installer);

        // A failed download is handled (logged and tracked) and nothing is run.
        await _app.Updater.DownloadAndExecuteAsync(update.Version, _server.Url + "files/missing-setup.exe");
        Assert.Contains(_app.Tracker.Events, e => e.Category == "exception" && e.Action == "unexpected");
    }

    [Fact]
    public async Task DownloadsResumeOrComeWholeAsTheServerAnswers()
    {
        var file = Path.GetTempFileName();
        // The whole CatalogServer.exe beside the test assembly is the expected content; only its
        // first 100 bytes are written as a partial file.
        var whole = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(typeof(CatalogServerFixture).Assembly.Location), "CatalogServer.exe"));
        File.WriteAllBytes(file, whole.Take(100).ToArray());
        var headers = (await new SimpleFileDownloader(_app.Files, _app.Paths, _app.Directories).TryDownloadFileAsync(_server.Url + "files/setup.exe", file, false)).GetValueOrThrow();
        // A Content-Range starting at byte 100 shows that only the rest was requested and
        // appended.
        Assert.StartsWith("bytes 100-", headers["Content-Range"]);
        Assert.Equal(whole, File.ReadAllBytes(file));

        // A server that gives no length and ignores the range sends the whole file each time.
        var url = $"http://127.0.0.1:{CatalogServerFixture.FreePort()}/";
        using var listener = new System.Net.HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // Answers each request chunked, so no Content-Length is sent; HEAD gets an empty body and
        // other methods get three bytes.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                context.Response.SendChunked = true;
                if (context.Request.HttpMethod != "HEAD")
                    context.Response.OutputStream.Write(new byte[] { 1, 2, 3 }, 0, 3);
                context.Response.Close();
            }
        });
        File.Delete(file);
        Assert.False((await new FileDownloader(_app.Files).TryDownloadFileAsync(url, file)).IsFaulted);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
        File.WriteAllBytes(file, new byte[] { 1, 2 });
        Assert.False((await new FileDownloader(_app.Files).TryDownloadFileAsync(url, file, false)).IsFaulted);
        // With two bytes already present the result is three bytes, not five, because the whole
        // body replaced the partial file.
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
        File.Delete(file);
    }
}
