using System.IO;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.Identity;
using Library.Infrastructure.IO;
using Library.Infrastructure.OperationSystem;
using Xunit;

namespace Library.Tests;

public class InfrastructureTests
{
    [Fact]
    public async Task HardwareIdIsAGuidKeptAcrossCalls()
    {
        var provider = new IdentityProvider(new HardwareParametersProvider());
        var first = await provider.GetHardwareIdAsync();

        Assert.True(Guid.TryParse(first, out _));
        Assert.Equal(first, await provider.GetHardwareIdAsync());
        Assert.Equal(first, Microsoft.Win32.Registry.GetValue(Library.Common.RegistryTokens.RegistrySettingsKey, "HardwareId", null));
        var os = new OsInfoProvider();
        Assert.NotNull(os.GetName());
        Assert.NotNull(os.GetProcessorName());
    }
}
