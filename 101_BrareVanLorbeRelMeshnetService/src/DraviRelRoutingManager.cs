/*
 * Runs NAT routing for meshnet clients through the adapter whose index telio reports, and keeps
 * the NAT's target device in step with the VPN. StartNat clears routing prerequisites, then starts
 * or restarts the NAT. It stores the returned configuration and points it at the device chosen
 * from the current VPN status. AddClients and network-state notifications act only on that stored
 * configuration. Builder client events are passed on through the ClientConnected and
 * ClientDisconnected delegates that another component assigns.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Nat;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Interfaces;
using BrareVan.Nat.Mapping;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class DraviRelRoutingManager : IDraviRelRoutingManager, IEventHandler<OnNetworkStateChanged>
{
    private readonly INatBuilder _natBuilder;
    private readonly ILogger _logger;
    private readonly ITelioBase _telioBase;
    private readonly IDraviRelRoutingPrerequisiteManager _routingPrerequisiteManager;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    /// <summary>
    /// Set before the remaining options are applied, so a StartNat that fails part way still makes
    /// the next call stop first.
    /// </summary>
    private bool _isNatStarted;

    public Action<IPAddress?>? ClientConnected { get; set; }
    public Action<IPAddress?>? ClientDisconnected { get; set; }

    public INatConfiguration? NatConfiguration { get; set; }

    public DraviRelRoutingManager(
        INatBuilder natBuilder,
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

        // Builder entries at None are dropped, and any level without a match in MapToLogLevel is
        // logged as Error.
        _natBuilder.Options.LogLevel = MelranexLogLevel.Information;
        _natBuilder.Options.OnLogAction = (level, text) =>
        {
            var netLogLevel = MapToLogLevel(level);

            if (level != MelranexLogLevel.None)
            {
                _logger.Log(netLogLevel, "{Message}", text);
            }
        };
    }

    public async Task StartNat()
    {
        if (_isNatStarted)
        {
            StopNat();
        }

        _routingPrerequisiteManager.ExecutePrerequisiteCleanup();
        // Start takes the previous configuration, which is null on the first call, and returns its
        // replacement; later VPN changes reach the target device through Handle.
        NatConfiguration = _natBuilder.Start(NatConfiguration);
        NatConfiguration.SetTargetDevice(GetTargetDevice());

        _isNatStarted = true;

        _natBuilder.Options.ShouldAcceptAllClients = false;
        _natBuilder.Options.DoLogPacket = (targetInterface, ipPortPair) => false;
        // Options are applied after Start, and packet logging is turned off by a predicate that
        // always returns false.
        _natBuilder.EnableAdapterRouting((await _telioBase.GetDeviceIndex()).ToString());
        // The delegates are read when each event fires, so ones assigned after StartNat still
        // receive events, and a null one drops them.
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
        // Ignored before the first StartNat. StopNat leaves NatConfiguration set, so calls after a
        // stop still update it, and the given clients replace the previous list.
        if (NatConfiguration == null)
        {
            return;
        }

        NatConfiguration.Clients = clientsIPAddresses;
        SetClientRights(clientsIPAddresses, localNetworkAccessList, NatConfiguration!);
    }

    public void StopNat()
    {
        try
        {
            // An ArgumentException from Stop is logged as a warning, other exceptions propagate,
            // and the finally block clears the flag in every case.
            NatConfiguration?.Stop();
            _logger.LogInformation("Stopped routing");
        }
        catch (ArgumentException argumentException)
        {
            _logger.LogWarning(argumentException, "NAT is not configured");
        }
        finally
        {
            _isNatStarted = false;
        }
    }

    private static void SetClientRights(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList,
        INatConfiguration natConfiguration)
    {
        var natRules = natConfiguration.Routing;

        var localNetworkAccessSet = new HashSet<IPAddress>();
        foreach (var localNetworkAccessListItem in localNetworkAccessList)
        {
            localNetworkAccessSet.Add(localNetworkAccessListItem);
        }

        foreach (var clientIPAddress in clientsIPAddresses)
        {
            natRules.SetClientsRights(clientIPAddress.ToIp4(), new()
            {
                LocalNetworkAccess = localNetworkAccessSet.Contains(clientIPAddress)
            });
        }
    }

    public Task Handle(OnNetworkStateChanged notification, CancellationToken ct)
    {
        // Both branches do nothing while no configuration exists.
        if (!notification.IsVpnOn)
        {
            NatConfiguration?.SetTargetDevice(TargetDevice.None);
            return Task.CompletedTask;
        }

        NatConfiguration?.SetTargetDevice(MapToTargetDevice(notification.ConnectionProtocol));
        return Task.CompletedTask;
    }

    private static TargetDevice MapToTargetDevice(VpnProtocol protocol)
        => protocol switch
        {
            VpnProtocol.ValsaLiaUdp => TargetDevice.Valsalia,
            VpnProtocol.Udp or VpnProtocol.Tcp => TargetDevice.OpenVpn,
            _ => TargetDevice.None,
        };

    private static LogLevel MapToLogLevel(MelranexLogLevel level)
        => level switch
        {
            MelranexLogLevel.Critical => LogLevel.Critical,
            MelranexLogLevel.Debug => LogLevel.Debug,
            MelranexLogLevel.Error => LogLevel.Error,
            MelranexLogLevel.Information => LogLevel.Information,
            MelranexLogLevel.Trace => LogLevel.Trace,
            MelranexLogLevel.Warning => LogLevel.Warning,
            _ => LogLevel.Error,
        };

    private TargetDevice GetTargetDevice()
    {
        var vpnStatus = _vpnConnectionManager.VpnStatus;

        // Any state but Connected yields None. When connected, a Tag that is not a
        // ConnectionRequest makes the cast throw InvalidCastException, which escapes from
        // StartNat.
        if (vpnStatus.State != LegacyConnection.Common.VPN.VpnState.Connected)
        {
            return TargetDevice.None;
        }

        return MapToTargetDevice(((ConnectionRequest)vpnStatus.Connection.Tag).VpnProtocol);
    }
}
