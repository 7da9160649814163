using System.Diagnostics;
using System.IO;
using Xunit;

namespace Library.Tests;

/// <summary>
/// The example, the program's joining of the parts, run in its own process against the stand-in server.
/// </summary>
public class ExampleTests : IClassFixture<CatalogServerFixture>, IClassFixture<DataFolderFixture>
{
    private readonly CatalogServerFixture _server;
    private readonly DataFolderFixture _folder;

    public ExampleTests(CatalogServerFixture server, DataFolderFixture folder)
    {
        _server = server;
        _folder = folder;
    }

    private (int ExitCode, string Output) Run(string arguments)
    {
        var example = Path.Combine(Path.GetDirectoryName(typeof(ExampleTests).Assembly.Location), "Library.Example.exe");
        var onMono = Type.GetType("Mono.Runtime") != null;
        var start = new ProcessStartInfo(onMono ? "mono" : example, $"{(onMono ? $"\"{example}\" " : "")}{_server.Url} {arguments}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        start.EnvironmentVariables["XDG_DATA_HOME"] = _folder.Root;
        using var process = Process.Start(start);
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    [Fact]
    public void ExampleRefreshesListsSearchesAndDownloads()
    {
        var (exitCode, output) = Run("");

        Assert.True(exitCode == 0, output);
        Assert.Contains("Refresh: ok", output);
        Assert.Contains("Search \"chair\": 00000000-0000-0000-0000-000000000001", output);
        Assert.Contains(": Cached", output);
    }

    [Fact]
    public void UpdateIsDownloadedTheDatabaseDeletedAndTheInstallerRun()
    {
        Run("");
        var database = Path.Combine(_folder.Root, "telroRo", "cache.db");
        Assert.True(File.Exists(database));

        var (exitCode, output) = Run("update");

        Assert.True(exitCode == 0, output);
        Assert.False(File.Exists(database));
        var installer = Path.Combine(Path.GetTempPath(), "telroRo", "telroRo_v2.1.0.0.exe");
        for (var i = 0; i < 100 && !File.Exists(installer + ".ran"); i++)
            Thread.Sleep(100);
        Assert.StartsWith("/S -INSTDIR=", File.ReadAllText(installer + ".ran"));
        File.Delete(installer + ".ran");
    }
}
