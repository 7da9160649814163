/*
 * Runs the built example program as a child process against the server fixture, with its local
 * data redirected to the data fixture root through XDG_DATA_HOME. StartInfo builds the command
 * line, and Run starts the process, reads all of its standard output and waits for it to exit. The
 * first test checks the printed lines of a plain run. The second runs once to create the database,
 * then runs update mode and polls for a marker file next to the installer.
 */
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

    /// <summary>
    /// The example's command line on the given server, with its local data under the given folder.
    /// </summary>
    public static ProcessStartInfo StartInfo(string serverUrl, string dataFolder, string arguments)
    {
        // The example executable is expected beside the test assembly.
        var example = Path.Combine(Path.GetDirectoryName(typeof(ExampleTests).Assembly.Location), "Library.Example.exe");
        // Only the Mono runtime defines Mono.Runtime. There the quoted executable path is passed
        // to the mono launcher; elsewhere the executable is started directly. The server URL
        // always comes first among the arguments.
        var onMono = Type.GetType("Mono.Runtime") != null;
        var start = new ProcessStartInfo(onMono ? "mono" : example, $"{(onMono ? $"\"{example}\" " : "")}{serverUrl} {arguments}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        // The data folder is set on this child process only, not on the test process.
        start.EnvironmentVariables["XDG_DATA_HOME"] = dataFolder;
        return start;
    }

    public static (int ExitCode, string Output) Run(string serverUrl, string dataFolder, string arguments)
    {
        var start = StartInfo(serverUrl, dataFolder, arguments);
        using var process = Process.Start(start);
        // Standard output is read to the end before waiting, because waiting first could stall
        // once the redirected pipe fills.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    private (int ExitCode, string Output) Run(string arguments) => Run(_server.Url, _folder.Root, arguments);

    [Fact]
    public void ExampleRefreshesListsSearchesAndDownloads()
    {
        var (exitCode, output) = Run("");

        // The output is passed as the assert message, so a failure shows what the example printed.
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
        // The marker is polled up to 100 times at 100 ms each, about ten seconds, rather than
        // checked once.
        for (var i = 0; i < 100 && !File.Exists(installer + ".ran"); i++)
            Thread.Sleep(100);
        // The marker's text must begin with the asserted arguments. It is then deleted so the next
        // run starts without it.
        Assert.StartsWith("/S -INSTDIR=", File.ReadAllText(installer + ".ran"));
        File.Delete(installer + ".ran");
    }
}
