/*
 * Runs the NAT library that routes meshnet clients' traffic through this machine. The constructor
 * sends the library's log output to the service logger. StartNat clears the OS routing settings,
 * starts NAT, picks the target device from the current VPN state, enables adapter routing and
 * hooks client connect and disconnect callbacks. AddClients sets per-client local network rights
 * on the running configuration. VPN state notifications then move the target device as the VPN
 * changes. NatConfiguration is shared by all members and stays null until the first StartNat, so
 * the other methods do nothing before then.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Interfaces;
using BrareVan.Nat.Mapping;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Core.Interfaces.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet;
public class DraviRelRoutingManager : IDraviRelRoutingManager, IEventHandler<OnNetworkStateChanged>
{
    private readonly INatBuilder _natBuilder;
    private readonly ILogger _logger;
    private readonly ITelioBase _telioBase;
    private readonly IDraviRelRoutingPrerequisiteManager _routingPrerequisiteManager;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private bool _isNatStarted;

    public Action<IPAddress>? ClientConnected { get; set; }

    public Action<IPAddress>? ClientDisconnected { get; set; }

    public INatConfiguration? NatConfiguration { get; set; }

    public DraviRelRoutingManager(INatBuilder natBuilder,
        ITelioBase telioBase,
        IDraviRelRoutingPrerequisiteManager routingPrerequisiteManager,
        IVpnConnectionManager vpnConnectionManager,
        ILogger<DraviRelRoutingManager> logger)
    {
        _natBuilder = natBuilder;
        _telioBase = telioBase;
        _routingPrerequisiteManager = routingPrerequisiteManager;
        _vpnConnectionManager = vpnConnectionManager;
        _logger = logger;

        _natBuilder.Options.LogLevel = MelranexLogLevel.Info;
        // Level DoNotLog is dropped here, so MapLog never receives it even though its fallback arm
        // would map it to Error.
        _natBuilder.Options.OnLogAction = (level, text) =>
        {
            if (level != MelranexLogLevel.DoNotLog)
            {
                _logger.Log(MapLog(level), text);
            }
        };
    }

    public async Task StartNat()
    {
        // A second start first tears down the running configuration, so only one NAT instance is
        // active at a time.
        if (_isNatStarted)
        {
            StopNat();
        }

        // Clears conflicting Windows routing, stopping the routing service and zeroing the router
        // registry flag, before the NAT takes over.
        _routingPrerequisiteManager.ExecutePrerequisiteCleanup();

        // start nat
        NatConfiguration = _natBuilder.Start(NatConfiguration);

        // finish setup
        NatConfiguration.SetTargetDevice(GetTargetDevice());
        // Set before the awaited device index lookup, so if that lookup fails a later StartNat
        // will still call StopNat first.
        _isNatStarted = true;

        _natBuilder.Options.ShouldAcceptAllClients = false;
        // Returns false for every interface and packet.
        _natBuilder.Options.DoLogPacket = (iface, packet) =>
        {
            return false;
        };
        // The routing adapter is identified by the Telio device index, passed as its decimal
        // string form.
        _natBuilder.EnableAdapterRouting((await _telioBase.GetDeviceIndex()).ToString());


        // These wrappers read ClientConnected and ClientDisconnected on each call, so handlers
        // assigned after StartNat still receive events, and unset handlers are skipped.
        _natBuilder.Options.OnClientConnected = (ipClient) =>
        {
            ClientConnected?.Invoke(ipClient);
        };

        _natBuilder.Options.OnClientDisconnected = (ipClient) =>
        {
            ClientDisconnected?.Invoke(ipClient);
        };

        _logger.LogInformation("Started routing");
    }

    public void AddClients(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList)
    {
        // Before the first StartNat there is no configuration, and the clients are dropped instead
        // of queued.
        if (NatConfiguration == null)
        {
            return;
        }

        // Replaces the whole client list rather than merging, so callers must pass every client
        // each time.
        NatConfiguration.Clients = clientsIPAddresses;
        SetClientRights(clientsIPAddresses, localNetworkAccessList, NatConfiguration);
    }

    /// <summary>
    /// Local access is a set lookup per client. Example: clients [A, B] with access list [B, C]
    /// gives A false and B true, and C is ignored because only listed clients get rights.
    /// Duplicates in the access list collapse in the set.
    /// </summary>
    private static void SetClientRights(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList, INatConfiguration natConfiguration)
    {
        RouteMapping routing = natConfiguration.Routing;
        HashSet<IPAddress> localNetworkAccessSet = new HashSet<IPAddress>(localNetworkAccessList);

        foreach (IPAddress clientIPAddress in clientsIPAddresses)
        {
            bool allowLocalNetworkAccess = localNetworkAccessSet.Contains(clientIPAddress);
            routing.SetClientsRights(clientIPAddress.ToIp4(), new ClientRights
            {
                LocalNetworkAccess = allowLocalNetworkAccess
            });
        }
    }

    public void StopNat()
    {
        try
        {
            // Does nothing if NAT was never started.
            NatConfiguration?.Stop();
            _logger.LogInformation("Stopped routing");
        }
        catch (ArgumentException ex)
        {
            _logger.LogWarning(ex, "Nat is not configured");
        }
        finally
        {
            // Cleared even when Stop throws, so the next StartNat does not try to stop again.
            _isNatStarted = false;
        }
    }

    public async Task Handle(OnNetworkStateChanged notification, CancellationToken cancellationToken)
    {
        // VPN off always means no target device, whatever protocol the notification carries.
        if (!notification.IsVpnOn)
        {
            NatConfiguration?.SetTargetDevice(TargetDevice.None);
            return;
        }

        // Uses the same protocol-to-device table as GetTargetDevice, here from the notification
        // rather than the VPN manager. Any protocol other than Smart or OpenVPNUdp goes to
        // ValsaLia.
        switch (notification.ConnectionProtocol)
        {
            case VpnProtocol.Smart:
                NatConfiguration?.SetTargetDevice(TargetDevice.Remote);
                return;
            case VpnProtocol.OpenVPNUdp:
                NatConfiguration?.SetTargetDevice(TargetDevice.Ovpn);
                return;
            default:
                NatConfiguration?.SetTargetDevice(TargetDevice.ValsaLia);
                return;
        }
    }

    private TargetDevice GetTargetDevice()
    {
        // Any state other than Connected, including Connecting and Disconnecting, gives None.
        if (_vpnConnectionManager.VpnStatus.State != BrareVan.LorbeRel.LegacyConnection.Common.VPN.VpnState.Connected)
        {
            return TargetDevice.None;
        }

        switch (((ConnectionRequest)_vpnConnectionManager.VpnStatus.Connection.Tag).VpnProtocol)
        {
            case VpnProtocol.Smart:
                return TargetDevice.Remote;
            case VpnProtocol.OpenVPNUdp:
                return TargetDevice.Ovpn;
            default:
                return TargetDevice.ValsaLia;
        }
    }

    /// <summary>
    /// Maps NAT library levels to logging levels. Error and any value not listed fall back to
    /// Error.
    /// </summary>
    private static LogLevel MapLog(MelranexLogLevel level)
    {
        return level switch
        {
            MelranexLogLevel.Verbose => LogLevel.Debug,
            MelranexLogLevel.Fatal => LogLevel.Critical,
            MelranexLogLevel.Warning => LogLevel.Warning,
            MelranexLogLevel.Info => LogLevel.Information,
            MelranexLogLevel.Trace => LogLevel.Trace,
            MelranexLogLevel.Error or _ => LogLevel.Error,
        };
    }
}
