/*
 * Runs API tests against a catalogue server that runs as a separate process for each test class.
 * CatalogServerFixture picks a free loopback port, launches CatalogServer.exe from the test
 * assembly's folder, waits for the server's first output line and kills the process on disposal.
 * ApiTests checks that the base URL is chosen by ping and that an unauthorized answer reaches
 * RequestErrorHandler.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Library.Api;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Ping;
using Library.Api.Users.Requests;
using Library.Api.Users.Responses;
using Xunit;

namespace Library.Tests;

/// <summary>
/// Starts the stand-in catalogue server (stubs/CatalogServer) on a free port of 127.0.0.1 for a test class and
/// stops it afterwards; Url is its base address.
/// </summary>
public sealed class CatalogServerFixture : IDisposable
{
    private readonly Process _process;

    public string Url { get; }

    public CatalogServerFixture()
    {
        var port = FreePort();
        Url = $"http://127.0.0.1:{port}/";
        var exe = Path.Combine(Path.GetDirectoryName(typeof(CatalogServerFixture).Assembly.Location), "CatalogServer.exe");
        // The Mono.Runtime type exists only under Mono, where the .exe is handed to the mono
        // command as its first argument, followed by the port.
        var onMono = Type.GetType("Mono.Runtime") != null;
        _process = Process.Start(new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? $"\"{exe}\" " : "") + port)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        });
        // The server prints one line once it listens.
        _process.StandardOutput.ReadLine();
    }

    /// <summary>
    /// Binding to port 0 lets the system choose an unused port; the listener is stopped before
    /// returning, so nothing listens on that port at that moment, which also makes it usable as a
    /// dead address.
    /// </summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public async Task<string> LoginAsync(string email = null)
    {
        var pingApi = new PingApi();
        var client = new LibraryApiClient(new BaseUrlProvider(pingApi, new[] { Url }), new BaseNewsUrlProvider(pingApi, new[] { Url }), new RequestErrorHandler());
        // The email doubles as the password, and the token is taken from the login response.
        var user = await client.UsersApi.LoginAsync(new LoginRequest { HardwareId = Guid.NewGuid().ToString(), Email = email, Password = email });
        return user.Result.Token;
    }
    public void Dispose()
    {
        _process.Kill();
        _process.Dispose();
    }
}

public class ApiTests : IClassFixture<CatalogServerFixture>
{
    private readonly CatalogServerFixture _server;

    public ApiTests(CatalogServerFixture server)
    {
        _server = server;
    }

    [Fact]
    public async Task FirstAnsweringAddressIsTheBaseUrl()
    {
        var dead = $"http://127.0.0.1:{CatalogServerFixture.FreePort()}/";
        // The dead address comes first, so getting the server URL back shows that the provider
        // moves past an address that does not answer.
        var found = new BaseUrlProvider(new PingApi(), new[] { dead, _server.Url }, true);
        Assert.Equal(_server.Url, await found.GetBaseUrlAsync());
        Assert.True(await found.IsBaseUrlExistedAsync());

        var none = new BaseUrlProvider(new PingApi(), new[] { dead });
        Assert.False(await none.IsBaseUrlExistedAsync());
        // With no answering address, GetBaseUrlAsync throws InvalidOperationException instead of
        // returning a value.
        await Assert.ThrowsAsync<InvalidOperationException>(none.GetBaseUrlAsync);
        Assert.True((await new PingApi().PingAsync(dead, TimeSpan.FromSeconds(2), 2, default)).IsFaulted);
    }

    [Fact]
    public async Task UnauthorizedAnswersReachTheErrorHandler()
    {
        var handler = new RequestErrorHandler();
        var unauthorized = 0;
        handler.OnUnauthorizedError += (_, _) => unauthorized++;
        var pingApi = new PingApi();
        var client = new LibraryApiClient(new BaseUrlProvider(pingApi, new[] { _server.Url }), new BaseNewsUrlProvider(pingApi, new[] { _server.Url }), handler);
        // The server answers the lookup of 'unknown' as unauthorized; the client throws
        // SendRequestException, and the handler's event must have fired exactly once.
        await Assert.ThrowsAsync<SendRequestException<Response<UserResponse>>>(() => client.UsersApi.GetUserAsync("unknown"));
        Assert.Equal(1, unauthorized);
    }
}
