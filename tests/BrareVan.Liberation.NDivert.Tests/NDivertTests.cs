using System.Net;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using BrareVan.Liberation.NDivert.Extensions.Autofac;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Models;
using BrareVan.Liberation.OS.Processing;
using BrareVan.Liberation.OS.Drivers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using static BrareVan.Drivers.NDivert.Wrapper.StandInNDivertDriver;

namespace BrareVan.Liberation.NDivert.Tests;

public class NDivertTests
{
    // Two driver files of different versions: managed files carry a file version here too.
    private static readonly string BundledDriver = typeof(ContainerBuilder).Assembly.Location;
    private static readonly string OlderDriver = typeof(Assert).Assembly.Location;

    private IContainer _container = null!;
    private INDivertConfiguration _config = null!;
    private StandInNDivertDriver _driver = null!;

    [SetUp]
    public void SetUp()
    {
        var builder = new ContainerBuilder();
        builder.Populate(new ServiceCollection().AddLogging());
        builder.AddNDivert(config => config.DriverSysPath = BundledDriver);
        _container = builder.Build();
        _config = _container.Resolve<INDivertConfiguration>();
        _driver = (StandInNDivertDriver)_container.Resolve<INDivertWrapper>();
    }

    [TearDown]
    public void TearDown() => _container.Dispose();

    [Test]
    public void KillSwitch_OnWithAllowedApps_ThenOff()
    {
        var killSwitch = _container.Resolve<INDivertKillSwitchManager>();

        killSwitch.Enable(["/opt/app/vpn"], [], [IPAddress.Loopback], allowIncomingConnections: true);

        Assert.That(killSwitch.IsEnabled(), Is.True);
        var rule = (BlockRule)_driver.Layers["KillSwitch"];
        Assert.That(rule.WhitelistedApps, Is.EqualTo(new[] { "/opt/app/vpn" }));
        Assert.That(rule.WhitelistedIps, Is.EqualTo(new[] { BitConverter.ToUInt32(IPAddress.Loopback.GetAddressBytes()) }));
        Assert.That(rule.AllowIncomingConnections, Is.True);

        killSwitch.Disable();
        Assert.That(killSwitch.IsEnabled(), Is.False);
    }

    [Test]
    public void SplitTunneling_ExcludedApps_SplitOffToLocalAddress()
    {
        var local = new IpAddressConfiguration(IPAddress.Parse("192.168.1.10"), IPAddress.IPv6Any);
        var vpn = new IpAddressConfiguration(IPAddress.Parse("10.5.0.2"), IPAddress.IPv6Any);
        var settings = new SplitTunnelingSettings(SplitTunnelingMode.VpnDisabledForApps,
            [new AppInfo("/usr/bin/browser", "browser", "", OS.Processing.AppType.Native)], local, vpn);

        _container.Resolve<INDivertSplitTunnelingManager>().Enable(settings);

        var rule = (SplitRule)_driver.Layers["Split"];
        Assert.That((rule.SplitAddress, rule.DefaultAddress, rule.SplitForApps), Is.EqualTo((local, vpn, true)));
        Assert.That(rule.SplitApps, Is.EqualTo(new[] { "/usr/bin/browser" }));
        Assert.Throws<ArgumentOutOfRangeException>(() => _container.Resolve<INDivertSplitTunnelingManager>().Enable(
            new SplitTunnelingSettings(SplitTunnelingMode.Off, [], local, vpn)));
    }

    [Test]
    public void LeakBlock_EnabledAgain_ReplacesRulesInOneTransaction()
    {
        var leakBlocker = _container.Resolve<INDivertLeakBlocker>();

        leakBlocker.Enable(["/a"], [], []);
        leakBlocker.Enable(["/b"], [], [IPAddress.IPv6Loopback]);

        var rule = (BlockRule)_driver.Layers["LeakBlock"];
        Assert.That(rule.WhitelistedApps, Is.EqualTo(new[] { "/b" }));
        Assert.That(rule.WhitelistedIps, Is.Empty, "IPv6 addresses have no uint form");
    }

    [Test]
    public void Transaction_FailingStep_AbortsAndRethrows()
    {
        var transaction = _container.Resolve<IActionBuilder>().CreateTransaction()
            .Add(h => _driver.KillSwitchEnable(h, [], [], [], false))
            .Add(_ => throw new InvalidOperationException("step failed"));

        Assert.Throws<InvalidOperationException>(() => transaction.Execute());
        Assert.That(_container.Resolve<INDivertKillSwitchManager>().IsEnabled(), Is.False);
    }

    [Test]
    public void AcquireDriver_InstallsAndStartsMissingDriver()
    {
        _container.Resolve<INDivertLocalNetworkBlocker>().Enable();

        Assert.That(_driver.IsDriverInstalled() && _driver.IsServiceStarted(), Is.True);
        Assert.That(_container.Resolve<INDivertLocalNetworkBlocker>().IsEnabled(), Is.True);
    }

    [Test]
    public void AcquireDriver_OutdatedDriverInstalled_Heals()
    {
        _config.DriverSysPath = OlderDriver;
        _driver.Install();
        _driver.StartService();
        var olderVersion = _driver.RunningVersion;
        _config.DriverSysPath = BundledDriver;

        _container.Resolve<IMeshnetLeakGuard>().Enable([], ["lo"], []);

        Assert.That(_driver.RunningVersion, Is.Not.EqualTo(olderVersion));
        Assert.That(_container.Resolve<IMeshnetLeakGuard>().IsEnabled(), Is.True);
    }

    [Test]
    public void AcquireDriver_RunningDriverStaysOutdated_BacksOffAfterThreeReinstalls()
    {
        var manager = new DriverManager(_driver, _driver, new RunningDriverOutdated(),
            _container.Resolve<IDriverAcquirer>(), NullLogger<DriverManager>.Instance);

        var ex = Assert.Throws<OutdatedDriverException>(() => manager.AcquireDriver());

        Assert.That(ex!.Message, Does.Contain("Running version: 1.0.0, bundled version: 2.0.0"));
    }

    private sealed class RunningDriverOutdated : IDriverVersionHandler
    {
        public VersionInfo AcquireVersionInfo(DriverSafeHandle driverHandle) => default;
        public Version AcquireRunningDriverVersion() => new(1, 0, 0);
        public Version AcquireBundledDriverVersion() => new(2, 0, 0);
        public DriverInfo? AcquireInstalledDriverVersionInfo() => null;
        public bool IsCurrentDriverInstalled() => true;
        public bool IsCurrentDriverRunning(DriverSafeHandle driverHandle) => false;
    }
}
