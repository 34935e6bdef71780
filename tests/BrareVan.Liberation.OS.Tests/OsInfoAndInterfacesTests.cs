using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.WindowsRegistry;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.Liberation.OS.Tests;

public class OsInfoAndInterfacesTests
{
    [Test]
    public void OsInfo_ReportsThisMachine_AndRegistryReadsFailSoftly()
    {
        var retriever = new OsInfoRetriever(new WindowsRegistryManager());

        Assert.That(retriever.GetArchitecture(), Is.EqualTo(RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant()));
        Assert.That(retriever.GetFriendlyOsName(), Does.Contain(Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit"));
        if (!OperatingSystem.IsWindows())
        {
            Assert.That(retriever.TryGetOsVersion(out _), Is.False);
        }
    }

    [Test]
    public void InterfaceListing_ListsLoopback_ButActiveInterfacesLeaveItOut()
    {
        using var repository = new NetworkInterfaceRepository(new NetworkInterfaceProvider(NullLogger<NetworkInterfaceProvider>.Instance));

        Assert.That(repository.NetworkInterfaces.Any(i => i.NetworkInterfaceType == NetworkInterfaceType.Loopback), Is.True);
        Assert.That(repository.GetActiveInterfaces().Any(i => i.NetworkInterfaceType == NetworkInterfaceType.Loopback), Is.False);
    }
}
