/*
 * Checks two analytics paths. UtmParametersProvider reads campaign tags from the installer file
 * name stored in the registry. The Amplitude tracker saves its queued events to a JSON file in the
 * local app data folder and, on the next start, loads them back ahead of new ones; the catalogue
 * server fixture gives Composition its base URL.
 */
using System.IO;
using System.Text;
using Library.Analytics.Amplitude;
using Library.Analytics.Impl.Amplitude.Providers;
using Library.Common;
using Library.Example;
using Library.Infrastructure.IO;
using Library.OS.Registry;
using Microsoft.Win32;
using Xunit;

namespace Library.Tests;

public class AnalyticsTests : IClassFixture<DataFolderFixture>, IClassFixture<CatalogServerFixture>
{
    /// <summary>
    /// Five values joined by '~', read back in order as source, medium, campaign, content and term;
    /// the provider turns %20 into a space, so 'spring%20sale' comes back as 'spring sale'.
    /// </summary>
    private const string Tags = "newsletter~email~spring%20sale~banner~3d-models";

    private static readonly PathProvider Paths = new(new DirectoryProvider());
    private readonly CatalogServerFixture _server;

    public AnalyticsTests(DataFolderFixture folder, CatalogServerFixture server)
    {
        _server = server;
    }

    /// <summary>
    /// Makes an installer file and records its path as the installer does.
    /// </summary>
    private static void SetInstaller(string fileName)
    {
        var path = Path.Combine(Path.GetTempPath(), fileName);
        File.WriteAllText(path, "installer");
        // The provider finds the installer through this registry value, so each call replaces the
        // file that the previous step of a test set.
        new RegistryProvider().TrySetValue(RegistryTokens.RegistrySettingsKey, "InstallerFullPath", path, RegistryValueKind.String);
    }

    [Fact]
    public void CampaignTagsComeFromTheInstallerName()
    {
        var provider = new UtmParametersProvider(Paths, new RegistryProvider());

        SetInstaller($"Setup_{Convert.ToBase64String(Encoding.UTF8.GetBytes(Tags))}.exe");
        var tags = provider.GetUtmParameters().Value;
        Assert.Equal(("newsletter", "email", "spring sale", "banner", "3d-models"),
            (tags.UtmSource, tags.UtmMedium, tags.UtmCampaign, tags.UtmContent, tags.UtmTerm));

        // A name without the encoded tag part gives a faulted result rather than empty tags.
        SetInstaller("HamsterSetup.exe");
        Assert.True(provider.GetUtmParameters().IsFaulted);
    }

    [Fact]
    public async Task TrackedEventsAreSavedAndReadBackAtTheNextStart()
    {
        var storage = Paths.Combine(Paths.GetLocalAppDataWithFolderPath(), "amplitudeStorageOld.json");
        // The program's data folder, as its start leaves it.
        Directory.CreateDirectory(Paths.GetLocalAppDataWithFolderPath());
        var app = new Composition(_server.Url);
        var tracker = app.Amplitude;
        // The first identification, here from a language change, carries the language.
        await tracker.UpdateLanguageAsync();
        await tracker.TrackEventAsync(AmplitudeConstants.AppStart, new { Tab = "Models" });
        tracker.SaveEvents();
        tracker.Dispose();
        Assert.Contains(nameof(AmplitudeConstants.AppStart), File.ReadAllText(storage));
        Assert.Contains($"\"Language\":\"{app.Settings.Locale.TwoLetterISOLanguageName}\"", File.ReadAllText(storage));

        // The next start reads the saved events back into its queue and deletes the file.
        var restarted = new Composition(_server.Url).Amplitude;
        Assert.False(File.Exists(storage));
        await restarted.TrackEventAsync(AmplitudeConstants.AppExit);
        restarted.SaveEvents();
        restarted.Dispose();
        var saved = File.ReadAllText(storage);
        // AppStart's index must lie between 0 and AppExit's index: a missing AppStart gives -1 and
        // fails, so the event read back from the file must both exist and come before the one
        // tracked after the restart.
        Assert.InRange(saved.IndexOf(nameof(AmplitudeConstants.AppStart)), 0, saved.IndexOf(nameof(AmplitudeConstants.AppExit)));
        // Removing the saved file keeps a later run's first Composition from loading these events.
        File.Delete(storage);
    }
}
