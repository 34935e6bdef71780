/*
 * Keeps the user's IP-based location while the VPN is not connected and serves it to IpInfoRequest
 * queries. Lookups run in the background at startup, after a VPN disconnect and when network
 * interfaces change. Interface-triggered lookups are throttled to one per five minutes through a
 * debouncer. A successful lookup stores the result, records the time and publishes it as an event.
 * The query handler returns the stored value or, when there is none yet, a placeholder carrying
 * only the current VPN state.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Liberation.OS;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Infrastructure.IP;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

namespace LorbeRel.Service.Location;

internal class UserLocationInfoProvider : IBeforeStartup, IDisposable
{
    /// <summary>
    /// Each lookup is cancelled after 30 seconds, a limit that covers both the ISP query and the
    /// event publish.
    /// </summary>
    private readonly TimeSpan _LocationCheckTimeout = TimeSpan.FromSeconds(30);
    private readonly TimeSpan _minimumNetworkPollingTime = TimeSpan.FromMinutes(5);
    private readonly IIpProvider _ipProvider;
    private readonly IQueryTarget _queries;
    private readonly IEventSource _events;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly INetworkInterfaceRepository _networkInterfaceRepository;
    private readonly ILogger<UserLocationInfoProvider> _logger;
    private readonly Debouncer _networkChangedDebouncer;
    /// <summary>
    /// MinValue makes the first interface change fetch immediately.
    /// </summary>
    private DateTimeOffset _lastUpdateTime = DateTimeOffset.MinValue;

    public UserLocationInfoProvider(IIpProvider ipProvider, IQueryTarget queries, IEventSource events, IVpnConnectionManager vpnConnectionManager, INetworkInterfaceRepository networkInterfaceRepository, ILogger<UserLocationInfoProvider> logger)
    {
        _ipProvider = ipProvider;
        _queries = queries;
        _events = events;
        _vpnConnectionManager = vpnConnectionManager;
        _networkInterfaceRepository = networkInterfaceRepository;
        _logger = logger;
        _networkChangedDebouncer = new Debouncer(_minimumNetworkPollingTime);

        // Handlers and the query are registered in the constructor, so they are active before
        // OnBeforeStartup and remain until Dispose.
        _networkInterfaceRepository.NetworkInterfacesChanged += HandleNetworkInterfacesChanged;
        _vpnConnectionManager.StatusChanged += HandleVpnStatusChanged;
        queries.Add<IpInfoRequest, IpLocationInfo>(GetIpLocationInfo);
    }

    public IpLocationInfo? IpLocationInfo { get; set; }

    public Task OnBeforeStartup()
    {
        BackgroundFetchUserIpLocation();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The placeholder is stored through ??=, so it stays until a real lookup replaces it, and its
    /// VPN state remains the one seen at the first query.
    /// </summary>
    private Task<IpLocationInfo?> GetIpLocationInfo(IpInfoRequest request, CancellationToken ct)
        => Task.FromResult(
            IpLocationInfo ??= new IpLocationInfo { VpnState = _vpnConnectionManager.VpnStatus.State });

    private void HandleNetworkInterfacesChanged(IReadOnlyCollection<NetworkInterface> networkInterfaces)
    {
        _logger.LogDebug("Network configuration change detected.");

        // Example: a change 2 minutes after the last successful lookup is deferred through the
        // debouncer, while a change 6 minutes after fetches now.
        if (DateTimeOffset.UtcNow - _lastUpdateTime < _minimumNetworkPollingTime)
        {
            _logger.LogDebug("Last location check was too recently, debouncing.");
            _networkChangedDebouncer.Debounce(BackgroundFetchUserIpLocation);
            return;
        }

        // The debouncer gets a no-op instead of a fetch, since the fetch runs immediately below.
        _networkChangedDebouncer.Debounce(DoNothing);
        BackgroundFetchUserIpLocation();
    }

    private void HandleVpnStatusChanged(object? sender, VpnStatusChangedEventArgs e)
    {
        if (e.Status.State != VpnState.Disconnected)
        {
            return;
        }

        _logger.LogDebug("VPN disconnected state detected, trying to refresh user's location information.");
        // Passes the reported Disconnected state instead of rereading the manager's current
        // status.
        FetchUserIpLocation(e.Status.State).SafeIgnore(_logger);
    }

    private void BackgroundFetchUserIpLocation()
        => FetchUserIpLocation(_vpnConnectionManager.VpnStatus.State).SafeIgnore(_logger);

    private async Task FetchUserIpLocation(VpnState vpnState)
    {
        // Location is only fetched when not connected, because a lookup over the tunnel would
        // report the VPN's location.
        if (vpnState == VpnState.Connected)
        {
            _logger.LogDebug("VPN is connected, skipping location retrieval, it will always be wrong.");
            return;
        }

        _logger.LogDebug("Getting location information.");
        using var cts = new CancellationTokenSource(_LocationCheckTimeout);
        // The result is validated against Disconnected even when the passed state is, for example,
        // Connecting; a null result leaves the previous value and timestamp unchanged.
        var ipInfo = (await _ipProvider.GetIspInformation(cts.Token).ConfigureAwait(false)).ValidateLocation(VpnState.Disconnected, _logger);
        if (ipInfo is null)
        {
            _logger.LogDebug("Service did not return any information.");
            return;
        }

        var ipLocation = new IpLocationInfo { VpnState = vpnState, IpInfo = ipInfo };

        IpLocationInfo = ipLocation;
        // The timestamp is updated only on success, so a failed lookup does not throttle the next
        // interface-triggered attempt.
        _lastUpdateTime = DateTimeOffset.UtcNow;
        _logger.LogDebug("Location information retrieved: {country}.", ipInfo.CountryCode);

        await _events.Publish(ipLocation, cts.Token).ConfigureAwait(false);
    }

    private static void DoNothing()
    {
    }

    public void Dispose()
    {
        _queries.Remove<IpInfoRequest, IpLocationInfo>();
        _networkInterfaceRepository.NetworkInterfacesChanged -= HandleNetworkInterfacesChanged;
        _vpnConnectionManager.StatusChanged -= HandleVpnStatusChanged;
    }
}
