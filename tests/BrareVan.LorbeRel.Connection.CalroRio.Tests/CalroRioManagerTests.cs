using System.Net;
using BrareVan.CalroRio.RegisterIoc;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Connection.CalroRio.Tests;

public class CalroRioManagerTests
{
    [Test]
    public async Task Legacy_manager_connects_and_disconnects_through_the_connector()
    {
        var services = new ServiceCollection().AddLogging();
        services.AddOptions<ConnectionFeatureConfig>();
        services.AddCalroRio();
        services.AddSingleton<WinTunInstaller>().AddSingleton<CalroRioManager>();
        var manager = services.BuildServiceProvider().GetRequiredService<CalroRioManager>();
        var states = new List<VpnState>();
        manager.StatusChanged += (_, e) => { lock (states) states.Add(e.Status.State); };
        using var cts = new CancellationTokenSource();

        var connecting = manager.Connect(new VpnConnection(Guid.NewGuid(), "config", "user", "pass", "calrorio", IPAddress.Loopback), cts.Token);
        for (var i = 0; i < 100 && manager.Status.State != VpnState.Connected; i++) await Task.Delay(50);
        await cts.CancelAsync();
        await connecting;

        Assert.That(states, Is.EqualTo(new[] { VpnState.Initializing, VpnState.Connecting, VpnState.Connected, VpnState.Disconnected }));
    }
}
