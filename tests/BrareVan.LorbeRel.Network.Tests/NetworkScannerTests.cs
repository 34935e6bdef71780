using Autofac;
using BrareVan.LorbeRel.Network.Contracts;
using System.Net;
using System.Net.NetworkInformation;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Network.Tests;

public class NetworkScannerTests
{
    [Test]
    public async Task InterfaceChange_RaisesDisconnectedThenConnected_WithTheNewType()
    {
        var adapters = new Adapters();
        var scanner = new NetworkScanner(new DesktopComposition.AppEvents(), adapters, adapters, NullLogger<NetworkScanner>.Instance, null!);
        var events = new List<(NetworkType, NetworkState)>();
        scanner.NetworkChanged += (_, e) => events.Add((e.NetworkType, e.NetworkState));

        adapters.Raise(Adapter(NetworkInterfaceType.Ethernet));
        await WaitFor(() => events.Count == 1);
        adapters.Raise(Adapter(NetworkInterfaceType.Ethernet));
        adapters.Raise(Adapter(NetworkInterfaceType.Wwanpp));
        await WaitFor(() => events.Count == 3);

        Assert.That(events, Is.EqualTo(new[]
        {
            (NetworkType.Ethernet, NetworkState.Connected),
            (NetworkType.Ethernet, NetworkState.Disconnected),
            (NetworkType.Cellular, NetworkState.Connected),
        }));
        Assert.That(scanner.ConnectedNetworkType, Is.EqualTo(NetworkType.Cellular));
    }

    [Test]
    public async Task DesktopComposition_InterfacesChanged_RaisesTheMachinesNetwork()
    {
        using var app = DesktopComposition.Build(_ => { });
        var events = new List<(NetworkType, NetworkState)>();
        app.Resolve<INetworkScanner>().NetworkChanged += (_, e) => events.Add((e.NetworkType, e.NetworkState));

        // What the OS address-change notification calls.
        await app.Resolve<INetworkInterfaceRepository>().UpdateCurrentNetworkInterfaces();

        Assert.That(() => events.FirstOrDefault(), Is.EqualTo((NetworkType.Ethernet, NetworkState.Connected)).After(10000, 100));
    }

    private static NetworkAdapterInformation Adapter(NetworkInterfaceType type) => new("eth0", "adapter", IPAddress.Parse("192.168.1.5"),
        IPAddress.Parse("255.255.255.0"), IPAddress.Parse("192.168.1.0"), type, OperationalStatus.Up, Guid.Empty);

    private static async Task WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++) await Task.Delay(20);
    }

    /// <summary>The OS side: the adapter list changes and the main adapter the service reports.</summary>
    private sealed class Adapters : INetworkInterfaceRepository, INetworkAdapterInformationService
    {
        private NetworkAdapterInformation? _main;

        public event NetworkInterfacesChangedHandler? NetworkInterfacesChanged;

        public void Raise(NetworkAdapterInformation main)
        {
            _main = main;
            NetworkInterfacesChanged?.Invoke([]);
            Thread.Sleep(100);
        }

        public IReadOnlyList<NetworkInterface> NetworkInterfaces => [];
        public Task UpdateCurrentNetworkInterfaces() => Task.CompletedTask;
        public NetworkInterface[] GetActiveInterfaces() => [];
        public NetworkAdapterInformation GetMainIdentifiedAdapterInformation() => _main!;
        public NetworkAdapterInformation GetMainNetworkAdapterInformation() => _main!;
        public NetworkAdapterInformation GetValsaliaNetworkAdapterInformation() => null!;
        public NetworkAdapterInformation GetLorbeRelTapNetworkAdapterInformation() => null!;
        public NetworkAdapterInformation GetActiveVpnNetworkAdapterInformation() => null!;
    }
}
