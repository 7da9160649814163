using System.IO;
using System.Text;
using Library.Analytics.Amplitude;
using Library.Analytics.Impl.Amplitude;
using Library.Analytics.Impl.Amplitude.Providers;
using Library.Analytics.Providers;
using Library.Common;
using Library.Infrastructure.Application;
using Library.Infrastructure.Identity;
using Library.Infrastructure.IO;
using Library.Infrastructure.OperationSystem;
using Library.OS.Registry;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Library.Tests;

public class AnalyticsTests
{
    private const string Tags = "newsletter~email~spring%20sale~banner~3d-models";

    private static readonly PathProvider Paths = new(new DirectoryProvider());

    /// <summary>
    /// Makes an installer file and records its path as the installer does.
    /// </summary>
    private static void SetInstaller(string fileName)
    {
        var path = Path.Combine(Path.GetTempPath(), fileName);
        File.WriteAllText(path, "installer");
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

        SetInstaller("HamsterSetup.exe");
        Assert.True(provider.GetUtmParameters().IsFaulted);
    }

    [Fact]
    public async Task TrackedEventsAreQueuedAndReloadedAfterRestart()
    {
        var files = new FileProvider(new DirectoryProvider());
        var storage = Paths.Combine(Paths.GetLocalAppDataWithFolderPath(), "amplitudeStorageOld.json");
        Directory.CreateDirectory(Paths.GetLocalAppDataWithFolderPath());
        files.Delete(storage);
        SetInstaller($"Setup_{Convert.ToBase64String(Encoding.UTF8.GetBytes(Tags))}.exe");
        AmplitudeTrackerOld NewTracker() => new(files, Paths, new OsInfoProvider(), new Identity(), new Program(),
            new UtmParametersProvider(Paths, new RegistryProvider()), new Program());

        var tracker = NewTracker();
        await tracker.TrackEventAsync(AmplitudeConstants.AppStart, new { Tab = "Models" });
        await tracker.AddOrUpdateUserFieldAsync("Plan", "free");
        tracker.SaveEvents();
        tracker.Dispose();

        var saved = JArray.Parse(File.ReadAllText(storage));
        Assert.Equal(new[] { "$identify", "AppStart", "$identify" }, saved.Select(e => (string)e["event_type"]));
        Assert.Equal("newsletter", (string)saved[0]["user_properties"]["ExtraProperties"]["UtmSource"]);
        Assert.Equal("hardware-1", (string)saved[1]["user_id"]);
        Assert.Equal("Models", (string)saved[1]["event_properties"]["Tab"]);
        Assert.Equal("free", (string)saved[2]["user_properties"]["ExtraProperties"]["Plan"]);

        var restarted = NewTracker();
        Assert.False(File.Exists(storage));
        await restarted.TrackEventAsync(AmplitudeConstants.AppExit);
        restarted.SaveEvents();
        restarted.Dispose();

        var reloaded = JArray.Parse(File.ReadAllText(storage));
        Assert.Equal(new[] { "$identify", "AppStart", "$identify", "$identify", "AppExit" }, reloaded.Select(e => (string)e["event_type"]));
        files.Delete(storage);
    }

    private class Identity : IIdentityProvider
    {
        public Task<string> GetHardwareIdAsync() => Task.FromResult("hardware-1");
    }

    private class Program : ILanguageProvider, IApplicationVersionProvider
    {
        public string GetLanguage() => "en";
        public string GetVersion() => "1.2.3.4";
    }
}
