using Liberation.Vpn.Telio.EventArgs;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management;
using Liberation.Vpn.Telio.Management.Entities;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using LorbeRel.Core.Interfaces.FeatureConfig;
using Microsoft.Extensions.Logging.Abstractions;

namespace Liberation.Vpn.Telio.Tests;

public class TelioManagerTests
{
    private const string Config = "[Interface]\nAddress = 10.5.0.2\n[Peer]\nPublicKey = SERVERKEY\nEndpoint = 127.0.0.1:51820\n";

    [Test]
    public async Task Connect_ReportsOnlyTheCurrentPeersStates_AndDisconnectsOnCancel()
    {
        var connector = new Connector();
        var manager = new TelioManager(connector, new Errors(), new Analytics(), null!, new FeatureConfig(), NullLoggerFactory.Instance);
        var states = new List<VpnState>();
        System.Net.IPAddress? ip = null;
        manager.StatusChanged += (_, e) => { states.Add(e.Status.State); ip ??= e.Status.AssignedIpInformation?.Ipv4IpAddress; };
        using var cts = new CancellationTokenSource();
        connector.OnConnect = () =>
        {
            connector.Raise(new TelioEventArgs(VpnState.Connected, "OTHERKEY", "127.0.0.2:51820", true));
            connector.Raise(new TelioEventArgs(VpnState.Connected, "serverkey", "127.0.0.1:51820", true));
            cts.Cancel();
        };
        connector.OnDisconnect = () => connector.Raise(new TelioEventArgs(VpnState.Disconnected, "SERVERKEY", "127.0.0.1:51820", true));

        await manager.Connect(new VpnConnection(Guid.NewGuid(), Config, "u", "p", "Telio"), cts.Token);

        Assert.That(states, Is.EqualTo(new[] { VpnState.Connecting, VpnState.Connected, VpnState.Disconnecting, VpnState.Disconnected }));
        Assert.That(ip?.ToString(), Is.EqualTo("10.5.0.2"));
    }

    [Test]
    public async Task Connect_WhenTheConnectorIsDeinitialized_EndsDisconnected()
    {
        var connector = new Connector { OnConnect = () => throw new TelioDeInitializedException("deinitialized") };
        var manager = new TelioManager(connector, new Errors(), new Analytics(), null!, new FeatureConfig(), NullLoggerFactory.Instance);

        await manager.Connect(new VpnConnection(Guid.NewGuid(), Config, "u", "p", "Telio"), CancellationToken.None);

        Assert.That(manager.Status.State, Is.EqualTo(VpnState.Disconnected));
    }

    private sealed class Connector : ITelioConnector
    {
        public Action OnConnect = () => { };
        public Action OnDisconnect = () => { };
        public event EventHandler<TelioEventArgs>? StateChanged;
        public event EventHandler<ResultException>? ErrorOccurred;
        public string TelioVersion => "test";
        public void Raise(TelioEventArgs e) => StateChanged?.Invoke(this, e);
        public Task SendConnectCommand(VpnConnection connection, CancellationToken ct) { OnConnect(); return Task.CompletedTask; }
        public Task SendDisconnectCommand() { OnDisconnect(); return Task.CompletedTask; }
        public Task Deinitialize() => Task.CompletedTask;
        public Task StopAndCleanAdapter() => Task.CompletedTask;
    }

    private sealed class Errors : IHandleTelioErrors
    {
        public event EventHandler<TelioErrorEventArgs>? ErrorOccurred;
        public void HandleAndRaiseTelioError(ErrorMessage errorState, VpnConnection? connection) { }
    }

    private sealed class Analytics : ITelioAnalytics
    {
        public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;
    }

    private sealed class FeatureConfig : ILorbeRelServiceFeatureConfig
    {
        public Task<bool> UseTelioFallbackFromAssembly(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> IsTPAvWhiteListingEnabled(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> WireGuardRoamingPreventionEnabled(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> IsDnsLeakProtectionEnabledForUdpDcoConnections(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> IsDnsLeakProtectionEnabledForObfuscatedConnections(CancellationToken ct = default) => Task.FromResult(false);
        public Task<int> OpenVpnRxBufferSize(CancellationToken ct = default) => Task.FromResult(0);
        public Task<int> OpenVpnTxBufferSize(CancellationToken ct = default) => Task.FromResult(0);
    }
}
