using System.Diagnostics;
using System.IO;
using Library._3dsMax.Logic;
using Library.Infrastructure.IO;
using Library.Logic.RegistrySettingsProvider;
using Library.OS.Registry;
using Xunit;

namespace Library.Tests;

public class ItemDownloadTests : IClassFixture<CatalogServerFixture>, IClassFixture<DataFolderFixture>
{
    private const string Chair = "00000000-0000-0000-0000-000000000001";
    private const string Lamp = "00000000-0000-0000-0000-000000000004";
    private const string Oak = "00000000-0000-0000-0000-000000000005";
    private readonly CatalogServerFixture _server;
    private readonly DataFolderFixture _folder;

    public ItemDownloadTests(CatalogServerFixture server, DataFolderFixture folder)
    {
        _server = server;
        _folder = folder;
    }

    [Fact]
    public async Task ItemsDownloadThroughTheProgramsLink()
    {
        var library = Path.Combine(_folder.Root, "Library");
        new RegistrySettingsProvider(new PathProvider(new DirectoryProvider()), new RegistryProvider()).LibraryPath = library;
        // One run of the program signs in and fills the cache.
        Assert.Equal(0, ExampleTests.Run(_server.Url, _folder.Root, "").ExitCode);
        // Mono's shell has no handler for the link's scheme, so the link goes to the program as its command line would.
        DownloadItemService.StartProcess = startInfo =>
        {
            var start = ExampleTests.StartInfo(_server.Url, _folder.Root, $"\"{startInfo.FileName}\"");
            start.RedirectStandardOutput = false;
            return Process.Start(start);
        };
        try
        {
            var service = new DownloadItemService();
            Assert.Equal(DownloadItemResult.Success, await service.DownloadAsync(Chair, Oak));
            var files = Directory.GetFiles(library, "*", SearchOption.AllDirectories).Select(Path.GetFileName);
            Assert.Contains("Vienna chair.max", files);
            Assert.Contains("Natural oak.mat", files);
            // The lamp is paid and the stand-in server's user free: its download fails, also when retried.
            Assert.Equal(DownloadItemResult.AnyFail, await service.DownloadAsync(Chair, Lamp));

            // A handler that never answers: the states of the runs above do not count.
            DownloadItemService.StartProcess = startInfo => null;
            Assert.Equal(DownloadItemResult.BeginDownloadingError, await service.DownloadAsync(Lamp, Chair));
        }
        finally
        {
            DownloadItemService.StartProcess = Process.Start;
        }
    }
}
