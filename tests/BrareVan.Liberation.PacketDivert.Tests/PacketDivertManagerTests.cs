using System.Net;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.Liberation.OS.Processing;
using BrareVan.Liberation.PacketDivert.Extensions.Autofac;
using BrareVan.Liberation.PacketDivert.Models;
using BrareVan.Liberation.PacketDivert.Wrapper;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Liberation.PacketDivert.Tests;

public class PacketDivertManagerTests
{
    private IContainer _container = null!;
    private IPacketDivertManager _manager = null!;
    private StandInNDivertControl _driver = null!;

    [SetUp]
    public void SetUp()
    {
        var builder = new ContainerBuilder();
        builder.Populate(new ServiceCollection().AddLogging());
        builder.AddPacketDivert();
        _container = builder.Build();
        _manager = _container.Resolve<IPacketDivertManager>();
        _driver = (StandInNDivertControl)_container.Resolve<INDivertControl>();
    }

    [TearDown]
    public void TearDown() => _container.Dispose();

    [Test]
    public void KillSwitch_OnWithAllowedApps_ThenOff_ReleasingDriverAfterEachAction()
    {
        _manager.EnableInternetKillSwitch(["/opt/app/vpn"], [], [IPAddress.Loopback]);

        Assert.That(_manager.IsInternetKillSwitchEnabled(), Is.True);
        var rule = (StandInNDivertControl.BlockRule)_driver.Layers["KillSwitch"];
        Assert.That(rule.WhitelistedApps, Is.EqualTo(new[] { "/opt/app/vpn" }));
        Assert.That(_driver.IsNDivertInitialized(), Is.False);

        _manager.DisableInternetKillSwitch();
        Assert.That(_manager.IsInternetKillSwitchEnabled(), Is.False);
    }

    [Test]
    public void SplitTunneling_ExcludedApps_SplitOffToLocalAddress()
    {
        var settings = new SplitTunnelingSettings(SplitTunnelingMode.VpnDisabledForApps,
            [new AppInfo("/usr/bin/browser", "browser", "--profile x", AppType.Native)],
            new IpAddressConfiguration(IPAddress.Parse("192.168.1.10")),
            new IpAddressConfiguration(IPAddress.Parse("10.5.0.2")), whitelistedAppList: []);

        _manager.EnableSplitTunneling(settings);

        var rule = (StandInNDivertControl.SplitRule)_driver.Layers["Split"];
        Assert.That(rule.SplitForApps, Is.True);
        Assert.That(rule.SplitAddress.Ipv4, Is.EqualTo(new byte[] { 192, 168, 1, 10 }));
        Assert.That(rule.SplitApps.Single().Cmd, Is.EqualTo("--profile x"));
    }

    [Test]
    public void SplitTunneling_FailingInsideTransaction_AbortsAndKeepsPreviousSplit()
    {
        var local = new IpAddressConfiguration(IPAddress.Parse("192.168.1.10"));
        _manager.EnableSplitTunneling(new SplitTunnelingSettings(SplitTunnelingMode.VpnEnabledForApps, [], local, local, []));

        Assert.Throws<ArgumentOutOfRangeException>(() =>
            _manager.EnableSplitTunneling(new SplitTunnelingSettings(SplitTunnelingMode.Off, [], local, local, [])));

        Assert.That(_driver.Layers.ContainsKey("Split"), Is.True, "the disable before the failure was rolled back");
    }

    [Test]
    public void LeakBlockAndLocalNetworkBlock_EnabledTwice_ReplaceOrKeep()
    {
        _manager.EnableLeakBlock(["/a"], [], []);
        _manager.EnableLeakBlock(["/b"], [], [IPAddress.Parse("10.0.0.1"), IPAddress.IPv6Loopback]);
        _manager.LocalNetworkBlockEnable();
        _manager.LocalNetworkBlockEnable();

        var rule = (StandInNDivertControl.BlockRule)_driver.Layers["LeakBlock"];
        Assert.That(rule.WhitelistedApps, Is.EqualTo(new[] { "/b" }));
        Assert.That(rule.WhitelistedIps, Is.EqualTo(new[] { BitConverter.ToUInt32([10, 0, 0, 1]) }));
        Assert.That(_manager.IsLocalNetworkBlockEnabled(), Is.True);
    }

    [Test]
    public void MeshnetLayers_Reapply_ReplacesWhitelist()
    {
        _manager.MeshnetLayersEnable("lo", [IPAddress.Parse("100.64.0.1")]);
        _manager.MeshnetLayersReapply("lo", [IPAddress.Parse("100.64.0.2")]);

        var rule = (StandInNDivertControl.MeshnetRule)_driver.Layers["MeshnetLayers"];
        Assert.That(rule.WhitelistedIps, Is.EqualTo(new[] { BitConverter.ToUInt32([100, 64, 0, 2]) }));
        Assert.That(_manager.IsMeshnetLayersEnabled(), Is.True);
    }
}
