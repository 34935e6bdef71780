/*
 * Keeps split tunneling in step with VPN state and network changes by turning status updates and
 * events into calls on ISplitTunnelingService. VPN status arrives through HandleVpnStatus.
 * Timeouts and interface up-events arrive through the event target, and address changes arrive
 * through the interface repository's event. The constructor registers all three handlers and
 * Dispose removes them, so the instance keeps reacting until it is disposed. Before the service is
 * called, the main and VPN adapter information is looked up. When either adapter cannot be found,
 * the call is skipped, and address-change handling is also skipped while split tunneling is
 * inactive.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.LorbeRel.Network.Contracts.Messages;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;
using LorbeRel.Service.Contracts.Interfaces.SplitTunneling;
using LorbeRel.Service.Extensions;

namespace LorbeRel.Service.SplitTunneling;

public class SplitTunnelingServiceManager : ISplitTunnelingServiceManager, IDisposable
{
    private readonly ISplitTunnelingService _splitTunnelingService;
    private readonly IMainNetworkAdapterInformationRepository _mainNetworkAdapterInformationRepository;
    private readonly INetworkAdapterInformationService _networkAdapterInformationService;
    private readonly ILogger _log;
    private readonly IEventTarget _events;
    private readonly INetworkInterfaceRepository _networkInterfaceRepository;

    public SplitTunnelingServiceManager(
        IMainNetworkAdapterInformationRepository mainNetworkAdapterInformationRepository,
        ISplitTunnelingService splitTunnelingService,
        INetworkAdapterInformationService networkAdapterInformationService,
        INetworkInterfaceRepository networkInterfaceRepository,
        ILogger<SplitTunnelingServiceManager> log,
        IEventTarget events)
    {
        _mainNetworkAdapterInformationRepository = mainNetworkAdapterInformationRepository;
        _splitTunnelingService = splitTunnelingService;
        _networkAdapterInformationService = networkAdapterInformationService;
        _log = log;
        _events = events;
        _networkInterfaceRepository = networkInterfaceRepository;

        // Subscriptions start in the constructor, so handlers can run as soon as the object
        // exists. Dispose removes the same three handlers.
        _events.Subscribe<VpnConnectionTimeoutOccurred>(HandleVpnConnectionTimeout);
        _events.Subscribe<NetworkInterfaceChanged>(HandleNetworkChange);
        _networkInterfaceRepository.NetworkInterfacesChanged += OnNetworkInterfacesChanged;
    }

    /// <summary>
    /// Only Disconnected and Connected lead to an action. Every other state returns without
    /// touching split tunneling.
    /// </summary>
    public void HandleVpnStatus(VpnStatus vpnStatus)
    {
        switch (vpnStatus.State)
        {
            default:
                return;
            case VpnState.Disconnected:
                DisableSplitTunneling(vpnStatus);
                return;
            case VpnState.Connected:
                ApplySplitTunneling(vpnStatus);
                break;
        }
    }

    public void HandleInterfaceAddressChanged(
        NetworkAdapterInformation? vpnNetworkInterface,
        NetworkAdapterInformation mainNetworkInterface)
    {
        _log.LogDebug("Network interfaces information changed");

        // Reapplying after an address change only makes sense once split tunneling has been
        // applied, so inactive state ends the call here.
        if (!_splitTunnelingService.IsActive)
        {
            _log.LogDebug("Split tunneling is inactive, ignoring");
            return;
        }

        _splitTunnelingService.ReapplySplitTunnelingIfInterfaceAddressChanged(
            vpnNetworkInterface.ConvertToAssignedIpInformation(),
            mainNetworkInterface);
    }

    private void DisableSplitTunneling(VpnStatus vpnStatus)
    {
        // A Disconnected status flagged as reconnecting leaves the current split tunneling in
        // place. Only a disconnect without reconnection disables it.
        if (vpnStatus.IsReconnecting)
        {
            return;
        }

        _splitTunnelingService.DisableDisconnectedSplitTunneling();
    }

    private void ApplySplitTunneling(VpnStatus vpnStatus)
    {
        ApplySplitTunneling(vpnStatus.AssignedIpInformation);
    }

    /// <summary>
    /// Split tunneling is applied only when both the VPN and the main adapter information resolve.
    /// Otherwise the call returns quietly, because GetAdaptersInfo has already reported the
    /// failure.
    /// </summary>
    private void ApplySplitTunneling(AssignedIpInformation? assignedIpInformation)
    {
        var (vpnIpInfo, mainIpInfo) = GetAdaptersInfo(assignedIpInformation);

        if (vpnIpInfo is null || mainIpInfo is null)
        {
            return;
        }

        _splitTunnelingService.ApplySplitTunneling(vpnIpInfo, mainIpInfo);
    }

    /// <summary>
    /// The main adapter is resolved first. If it is missing, both results are null. An assigned IP
    /// passed in by the caller is used directly. Without one, the active VPN adapter is looked up,
    /// and a missing VPN adapter yields (null, main). A VPN adapter without an IPv4 address only
    /// produces a warning, and it is still converted and returned.
    /// </summary>
    private (AssignedIpInformation? vpnIpInfo, NetworkAdapterInformation? mainIpInfo) GetAdaptersInfo(
        AssignedIpInformation? assignedIpInformation)
    {
        var mainNetworkInterface = _mainNetworkAdapterInformationRepository.GetAndUpdateMainNetworkAdapterInformation();
        if (mainNetworkInterface is null)
        {
            _log.LogErrorReport(
                new SplitTunnelingException("Failed to get main adapter information. SplitTunneling is disabled."),
                "Failed to get main adapter information. SplitTunneling is disabled.");
            return (null, null);
        }

        var vpnInfo = assignedIpInformation;
        if (vpnInfo is null)
        {
            var vpnNetworkInterface = _networkAdapterInformationService.GetActiveVpnNetworkAdapterInformation();
            if (vpnNetworkInterface is null)
            {
                _log.LogErrorReport(
                    new SplitTunnelingException("Failed to get VPN adapter information. SplitTunneling is disabled."),
                    "Failed to get VPN adapter information. SplitTunneling is disabled.");
                return (null, mainNetworkInterface);
            }

            if (vpnNetworkInterface.Ipv4Address is null)
            {
                _log.LogWarning(
                    "Expected vpnNetworkInterface.Ipv4Address but got nothing. Logic gap should be fixed");
            }

            vpnInfo = vpnNetworkInterface.ConvertToAssignedIpInformation();
        }

        return (vpnInfo, mainNetworkInterface);
    }

    /// <summary>
    /// This path resolves the main adapter through the adapter information service rather than the
    /// repository, and it leaves any IsActive check to the service.
    /// </summary>
    private void ReapplySplitTunnelingOnNetworkChange()
    {
        var mainAdapter = _networkAdapterInformationService.GetMainNetworkAdapterInformation();
        if (mainAdapter is null)
        {
            _log.LogError("Failed to get main adapter information. SplitTunneling is not reapplied");
            return;
        }

        _splitTunnelingService.ReapplySplitTunnelingOnNetworkChange(mainAdapter);
    }

    /// <summary>
    /// This handler runs on the repository's interface-change event and ignores the collection it
    /// receives, querying adapter information afresh instead.
    /// </summary>
    private void OnNetworkInterfacesChanged(IReadOnlyCollection<NetworkInterface> networkInterfaces)
    {
        _log.LogDebug("Network interfaces information changed");

        if (!_splitTunnelingService.IsActive)
        {
            _log.LogDebug("Split tunneling is inactive, ignoring");
            return;
        }

        if (!TryGetAdapterInformation(out var vpnIPAddressInformation, out var mainNetworkInterface))
        {
            _log.LogWarning("Unable to acquire main adapter and/or VPN adapter IP address information for SplitTunneling refresh");
            return;
        }

        _splitTunnelingService.ReapplySplitTunnelingIfInterfaceAddressChanged(vpnIPAddressInformation, mainNetworkInterface);
    }

    /// <summary>
    /// Both adapters must have an IPv4 address, which is stricter than GetAdaptersInfo. On failure
    /// both outputs are set to null, so a caller never gets a main adapter without VPN information.
    /// </summary>
    private bool TryGetAdapterInformation(
        out AssignedIpInformation? vpnNetworkInformation,
        out NetworkAdapterInformation? mainNetworkInterface)
    {
        var vpnNetworkInterface = _networkAdapterInformationService.GetActiveVpnNetworkAdapterInformation();
        mainNetworkInterface = _networkAdapterInformationService.GetMainNetworkAdapterInformation();

        if (mainNetworkInterface?.Ipv4Address is null || vpnNetworkInterface?.Ipv4Address is null)
        {
            mainNetworkInterface = null;
            vpnNetworkInformation = null;
            return false;
        }

        vpnNetworkInformation = vpnNetworkInterface.ConvertToAssignedIpInformation();
        return true;
    }

    /// <summary>
    /// A connection timeout disables split tunneling unconditionally, with no reconnecting check
    /// like the one for Disconnected status.
    /// </summary>
    private Task HandleVpnConnectionTimeout(VpnConnectionTimeoutOccurred message, CancellationToken ct)
    {
        _splitTunnelingService.DisableDisconnectedSplitTunneling();
        return Task.CompletedTask;
    }

    private Task HandleNetworkChange(NetworkInterfaceChanged arg, CancellationToken ct)
    {
        // Only a network coming Up triggers a reapply. Other states are acknowledged and do
        // nothing.
        if (arg.NetworkState == NetworkState.Up)
        {
            ReapplySplitTunnelingOnNetworkChange();
        }

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        // Method-group delegates compare equal by target and method, so these calls remove exactly
        // the handlers added in the constructor.
        _events.Unsubscribe<VpnConnectionTimeoutOccurred>(HandleVpnConnectionTimeout);
        _events.Unsubscribe<NetworkInterfaceChanged>(HandleNetworkChange);
        _networkInterfaceRepository.NetworkInterfacesChanged -= OnNetworkInterfacesChanged;
    }
}
