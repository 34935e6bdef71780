/*
 * Reports the machine's current network state by reading the connection type from an injected
 * network scanner and passing internet and API reachability checks to a connectivity service.
 * After startup it subscribes to the scanner's change event and asks the scanner to check
 * adapters. From then on, each change is published on the event source, logged, and re-raised to
 * this class's own subscribers. The IsConnectedTo properties read the scanner's type on every
 * access with no caching, so at most one of them is true at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Network.Contracts.Messages;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Network.CurrentNetwork;

internal class CurrentNetwork : ICurrentNetwork, IAfterStartup
{
    private readonly ILogger _log;
    private readonly INetworkScanner _networkScanner;
    private readonly IInternetConnectivityService _internetConnectivityService;
    private readonly IEventSource _events;

    public CurrentNetwork(
        INetworkScanner networkScanner,
        IInternetConnectivityService internetConnectivityService,
        ILogger<CurrentNetwork> log,
        IEventSource events)
    {
        _log = log;
        _networkScanner = networkScanner;
        _internetConnectivityService = internetConnectivityService;
        _events = events;
    }

    /// <inheritdoc />
    public event EventHandler<NetworkChangedEventArgs>? NetworkChanged;

    /// <inheritdoc />
    public bool IsConnectedToWifi =>
        _networkScanner.ConnectedNetworkType == NetworkType.WiFi;

    /// <inheritdoc />
    public bool IsConnectedToEthernet  =>
        _networkScanner.ConnectedNetworkType == NetworkType.Ethernet;

    /// <inheritdoc />
    public bool IsConnectedToCellular  =>
        _networkScanner.ConnectedNetworkType == NetworkType.Cellular;

    /// <inheritdoc />
    public async Task<bool> IsConnectedToInternet(CancellationToken ct = default) =>
        await _internetConnectivityService.GetConnectionStatus(ct).ConfigureAwait(false);

    /// <inheritdoc />
    public async Task<bool> IsMelranexApiAvailable(CancellationToken ct) =>
        await _internetConnectivityService.GetMelranexApiStatus(ct).ConfigureAwait(false);

    /// <inheritdoc />
    public Task OnAfterStartup()
    {
        // The subscription comes before the adapter check, so any change that the check reports
        // already goes through InvokeNetworkChanged.
        _networkScanner.NetworkChanged += InvokeNetworkChanged;
        _networkScanner.CheckNetworkAdapters(true);
        return Task.CompletedTask;
    }

    private void InvokeNetworkChanged(object? sender, NetworkChangedEventArgs args)
    {
        // The change is published to the shared event source first, and the local event is raised
        // last with the scanner's original sender. Bus listeners and direct subscribers therefore
        // both see the same NetworkState.
        _events.Publish(new NetworkInterfaceChanged(args.NetworkState));
        _log.LogInformation("Network change detected: network: {networkType} with state: {networkState}",
            args.NetworkType, args.NetworkState);
        NetworkChanged?.Invoke(sender, args);
    }
}
