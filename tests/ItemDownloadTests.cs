using System.Diagnostics;
using System.IO;
using Library._3dsMax.Logic;
using Xunit;

namespace Library.Tests;

public class ItemDownloadTests : IClassFixture<CatalogServerFixture>
{
    private const string Chair = "00000000-0000-0000-0000-000000000001";
    private const string Lamp = "00000000-0000-0000-0000-000000000004";
    private const string Oak = "00000000-0000-0000-0000-000000000005";
    private readonly CatalogServerFixture _server;

    public ItemDownloadTests(CatalogServerFixture server)
    {
        _server = server;
    }

    [Fact]
    public async Task ItemsDownloadThroughTheProgramsLink()
    {
        // Mono's shell has no handler for the link's scheme, so the link goes to the stand-in handler as its command line would.
        var opener = Path.Combine(Path.GetDirectoryName(typeof(ItemDownloadTests).Assembly.Location), "LinkOpener.exe");
        var onMono = Type.GetType("Mono.Runtime") != null;
        DownloadItemService.StartProcess = startInfo => Process.Start(new ProcessStartInfo(onMono ? "mono" : opener,
            $"{(onMono ? $"\"{opener}\" " : "")}\"{startInfo.FileName}\" {_server.Url}") { UseShellExecute = false });
        try
        {
            var service = new DownloadItemService();
            Assert.Equal(DownloadItemResult.Success, await service.DownloadAsync(Chair, Oak));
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
