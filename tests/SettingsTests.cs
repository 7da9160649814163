/*
 * Tests that application settings round-trip through the Windows registry via
 * RegistrySettingsProvider. Values are written through one provider and read through fresh
 * instances, so they must reach the registry rather than stay in memory. A second test checks the
 * URL protocol and install path keys written for the entry assembly.
 */
using System.Globalization;
using System.IO;
using System.Reflection;
using Library.Common;
using Library.Domain.Models;
using Library.Infrastructure.IO;
using Library.Logic.Comparers.Models;
using Library.Logic.RegistrySettingsProvider;
using Library.OS.Registry;
using Microsoft.Win32;
using Xunit;

namespace Library.Tests;

public class SettingsTests
{
    /// <summary>
    /// A new provider per call; reading through it shows what was actually stored.
    /// </summary>
    private static RegistrySettingsProvider NewSettings() => new(new PathProvider(new DirectoryProvider()), new RegistryProvider());

    [Fact]
    public void SettingsAreWrittenReadBackAndDefaulted()
    {
        var registry = new RegistryProvider();
        // Removing these values first makes the default sort order and the first-start flag
        // observable, even when earlier runs left values behind.
        registry.TryDeleteValueHKCU(RegistryTokens.RegistrySettingsKey, "SortItemType");
        registry.TryDeleteValueHKCU(RegistryTokens.RegistrySettingsKey, "IsFirstStart");
        // A fresh id and matching email keep the per-user and per-item keys unique to this run.
        var id = Guid.NewGuid().ToString("N");
        var email = $"{id}@localhost";

        var settings = NewSettings();
        Assert.Equal(SortItemType.OldFirst, settings.SortItemType);
        // IsFirstStart reads true once and false on the next read, so reading it clears the flag.
        Assert.True(settings.IsFirstStart);
        Assert.False(settings.IsFirstStart);
        Assert.Null(settings.GetBalance(email));
        Assert.Null(settings.GetItemDownloadState(id));

        settings.SortItemType = SortItemType.PopularFirst;
        settings.IsShowAllVendors = false;
        settings.MainWindowWidth = 800;
        settings.LastDownloadCategoryVendorIds = new[] { 4, 7 };
        settings.Locale = CultureInfo.GetCultureInfo("en-GB");
        settings.Email = email;
        settings.Token = "token";
        settings.SetBalance(email, 12.5m);
        settings.SetOnModeration(email, 3);
        settings.SetItemDownloadState(id, ItemDownloadState.Success);

        var reread = NewSettings();
        Assert.Equal(SortItemType.PopularFirst, reread.SortItemType);
        Assert.False(reread.IsShowAllVendors);
        Assert.Equal(800, reread.MainWindowWidth);
        Assert.Equal(new[] { 4, 7 }, reread.LastDownloadCategoryVendorIds);
        // en-GB is stored as its neutral culture and reads back as "en"; fi-FI likewise becomes
        // "fi", and null reads back as the invariant culture.
        Assert.Equal("en", reread.Locale.Name);
        Assert.Equal(email, reread.Email);
        Assert.Equal(12.5m, reread.GetBalance(email));
        Assert.Equal(3, reread.GetOnModeration(email));
        Assert.Equal(ItemDownloadState.Success, reread.GetItemDownloadState(id));
        Assert.False(reread.IsFirstStart);
        settings.Locale = CultureInfo.GetCultureInfo("fil-PH");
        settings.Locale = CultureInfo.GetCultureInfo("fi-FI");
        Assert.Equal("fi", NewSettings().Locale.Name);
        settings.Locale = null;
        Assert.Equal(CultureInfo.InvariantCulture, NewSettings().Locale);

        // Public records list ordinary settings and per-user balances, but leave out the email,
        // the token and the hardware id.
        var names = reread.GetAllPublicRecords().Value.Select(record => record.Key).ToArray();
        Assert.Contains("MainWindowWidth", names);
        Assert.Contains($"Balance_{email}", names);
        Assert.DoesNotContain("Email", names);
        Assert.DoesNotContain("Token", names);
        Assert.DoesNotContain("HardwareId", names);

        // Download states are written by the program's link handler in another process: each read
        // sees them, and text naming no state reads as Failed.
        registry.TrySetValue(RegistryTokens.RegistrySettingsKey, $"State_{id}", "Broken", RegistryValueKind.String);
        Assert.Equal(ItemDownloadState.Failed, settings.GetItemDownloadState(id));
        // Clearing the stored states makes the same read return null again.
        settings.CleanItemDownloadStates();
        Assert.Null(settings.GetItemDownloadState(id));

        // A null email and an empty token both drop out of the public list, and Email reads back
        // null.
        settings.Email = null;
        settings.Token = "";
        Assert.DoesNotContain(NewSettings().GetAllPublicRecords().Value, record => record.Key is "Email" or "Token");
        Assert.Null(NewSettings().Email);
    }

    [Fact]
    public void UrlProtocolAndInstallPathPointAtTheProgram()
    {
        var location = Assembly.GetEntryAssembly().Location;
        var settings = NewSettings();

        // Resetting writes an open command that quotes the entry assembly's path and passes the
        // link as %1, and sets InstallPath to that assembly's directory.
        settings.ResetUrlProtocol();
        settings.ResetInstallPath();

        Assert.Equal("URL:Hamster Protocol", Registry.GetValue(RegistryTokens.RegistryUrlProtocolKey, "", null));
        Assert.Equal($"\"{location}\" \"%1\"", Registry.GetValue(RegistryTokens.RegistryUrlProtocolShellOpenCommandKey, "", null));
        Assert.Equal(Path.GetDirectoryName(location), Registry.GetValue(RegistryTokens.RegistrySettingsKey, "InstallPath", null));
    }
}
