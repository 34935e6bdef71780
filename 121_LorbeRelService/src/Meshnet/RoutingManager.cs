/*
 * Keeps a NAT driver pointed at the current outbound interface and the VPN tunnel interface,
 * rebuilding that pair whenever the VPN state or the machine's addresses change. Start installs or
 * starts the driver if needed, configures it, pushes a first interface set, starts it, and only
 * then launches a thread that waits on OS address-change notifications. Both that thread and VPN
 * notifications arriving through Handle go through UpdateDriverInterfaces under _updateLock, which
 * guards the shared _natInterface, _isVpnEnabled and _currentVpnProtocol. Stop signals the thread,
 * joins it, clears the stored interface and stops the driver, while AddClients and RemoveClients
 * turn peer addresses into driver client records.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Principal;
using MediatR;
using Microsoft.Extensions.Logging;
using Moose;
using SelsaLor.DriverControl;
using BrareVan.Communication.InProcess;
using BrareVan.Drivers.NDivert.Manager;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings;
using BrareVan.Liberation.NDivert;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Extensions;
using BrareVan.Liberation.OS.Routes.Interfaces;
using BrareVan.Nat.Entities;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.Network;
using LorbeRel.Core.Errors;
using LorbeRel.Service.Meshnet.Extensions;
using LorbeRel.Service.NetworkAdapter;
using LorbeRel.ServiceProxy;

namespace LorbeRel.Service.Meshnet;

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

public class RoutingManager : IRoutingManager, IEventHandler<OnNetworkStateChanged>
{
    private readonly IMainNetworkAdapterInformationRepository _mainNetworkAdapterInformation;
    private readonly VpnAdapterInformationProvider _vpnAdapterInformationProvider;
    private readonly IMainAdapterInformationProvider _mainAdapterInformationProvider;
    private readonly ILogger<RoutingManager> _logger;
    /// <summary>
    /// Last interface set pushed to the driver; each new set is compared against it so the driver
    /// is only reconfigured when a value differs.
    /// </summary>
    private SelsaLorInterface _natInterface;
    /// <summary>
    /// VPN state as last accepted from Handle; UpdateDriverInterfaces changes it only when called
    /// with knownVpnStateChanged, so address-change calls can't flip it.
    /// </summary>
    private bool _isVpnEnabled;
    private bool _running;
    private Thread _networkObservationThread;
    /// <summary>
    /// Protocol saved with _isVpnEnabled so address-change updates can rebuild the VPN-side
    /// interface the same way.
    /// </summary>
    private VpnProtocol _currentVpnProtocol;
    /// <summary>
    /// Serializes UpdateDriverInterfaces between the monitoring thread and Handle, which run on
    /// different threads.
    /// </summary>
    private readonly object _updateLock = new();

    /// <summary>
    /// Index 0 is handed to the OS through the overlapped structure and fires on an address change;
    /// index 1 is set by Stop to end monitoring.
    /// </summary>
    private readonly WaitHandle[] _waitHandles =
    [
        new AutoResetEvent(false),
        new AutoResetEvent(false)
    ];

    /// <summary>
    /// Win32 address-change registration; with an overlapped structure it returns at once and later
    /// signals the structure's event.
    /// </summary>
    [DllImport("Iphlpapi.dll", SetLastError = true)]
    static extern uint NotifyAddrChange(ref IntPtr handle, [In] ref NativeOverlapped overlapped);

    [DllImport("Iphlpapi.dll", SetLastError = true)]
    static extern bool CancelIPChangeNotify([In] ref NativeOverlapped overlapped);

    /// <summary>
    /// Returns 0 when nothing changed or when an adapter or address can't be found; otherwise
    /// returns the driver's configure result. Address-change calls pass (false, false), so the
    /// stored _isVpnEnabled, not isVpnOn, picks the branch.
    /// </summary>
    private uint UpdateDriverInterfaces(bool isVpnOn, bool knownVpnStateChanged = false,
        VpnProtocol protocol = VpnProtocol.ValsaLia)
    {
        var newNatInterface = new SelsaLorInterface();
        uint retVal = 0;

        _logger.LogInformation(
            "UpdateDriverInterfaces is vpn on - {IsVpnOn}, known vpn state changed - {KnownVpnStateChanged}, protocol - {Protocol}",
            isVpnOn, knownVpnStateChanged, protocol);

        // The provider's result may be null, in which case the interface list is scanned directly
        // below.
        _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var valsaLiaInterface);

        var vpnInterfaceInfo = valsaLiaInterface?.GetInterfaceInfo();
        if (vpnInterfaceInfo == null)
        {
            var valsaLiaInterfaceAgain = NetworkInterface.GetAllNetworkInterfaces().GetValsaLiaInterface();
            if (valsaLiaInterfaceAgain == null)
            {
                _logger.LogInformation("Didn't find ValsaLia interface");
                return 0;
            }

            // Takes the first IPv4 unicast address; it stays null if the adapter has none, and
            // that null is caught later where the bytes are needed.
            IPAddress? valsaLiaAddress = null;
            foreach (var unicast in valsaLiaInterfaceAgain.GetIPProperties().UnicastAddresses)
            {
                if (unicast.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    valsaLiaAddress = unicast.Address;
                    break;
                }
            }

            // This index is used further down as TunnelInterfaceIndex in both branches.
            var valsaLiaInterfaceIndex = (uint)valsaLiaInterfaceAgain.GetIPProperties().GetIPv4Properties().Index;

            vpnInterfaceInfo = (valsaLiaAddress, valsaLiaInterfaceIndex);
        }

        // Traced cases: Handle(true, true) takes this branch with the notified protocol;
        // Handle(false, true) goes to the default-adapter branch; a monitor call (false, false)
        // comes here only while _isVpnEnabled is true.
        if (isVpnOn || !knownVpnStateChanged && _isVpnEnabled)
        {
            if (!knownVpnStateChanged && _isVpnEnabled)
            {
                // The protocol argument defaults to ValsaLia, so for an unreported state
                // change the protocol stored at the last real change is used instead.
                protocol = _currentVpnProtocol;
            }

            if (protocol == VpnProtocol.ValsaLia)
            {
                var tunnelInterfaceAddressBytes = vpnInterfaceInfo.Value.Address?.GetAddressBytes();
                if (tunnelInterfaceAddressBytes == null)
                {
                    _logger.LogWarning("Expected ValsaLiaAddress address bytes, but got nothing. Logic gap should be fixed.");
                    return 0;
                }
                newNatInterface.Address.Raw = BitConverter.ToUInt32(tunnelInterfaceAddressBytes!);
                newNatInterface.InterfaceIndex = vpnInterfaceInfo.Value.Interface;
            }
            else if (protocol is VpnProtocol.CalroRio or VpnProtocol.CalroRioConsumersNative)
            {
                // Looks for an available adapter first and falls back to the tap lookup; an
                // exception from either lookup is treated as not found.
                NetworkInterface? lorbeRelTapInterface = null;

                try
                {
                    lorbeRelTapInterface =
                        NetworkInterface
                            .GetAllNetworkInterfaces()
                            .GetAvailableInterface();
                }
                catch
                {
                    lorbeRelTapInterface = null;
                }

                if (lorbeRelTapInterface == null)
                {
                    try
                    {
                        lorbeRelTapInterface =
                            NetworkInterface
                                .GetAllNetworkInterfaces()
                                .GetLorbeRelTapInterface();
                    }
                    catch
                    {
                        lorbeRelTapInterface = null;
                    }

                    if (lorbeRelTapInterface == null)
                    {
                        return 0;
                    }
                }
                
                uint lorbeRelTapAddressRaw = 0;
                uint lorbeRelTapInterfaceIndex = 0;

                try
                {
                    // When the adapter has no IPv4 address, the raw address becomes 0 but the
                    // index is still set.
                    var lorbeRelTapAddress = lorbeRelTapInterface
                        .GetIPProperties()
                        .UnicastAddresses.FirstOrDefault(uipa => uipa.Address.AddressFamily == AddressFamily.InterNetwork)
                        ?.Address.ToIp4().Address ?? 0;

                    var lorbeRelTapIntIndex = (uint)lorbeRelTapInterface.GetIPProperties().GetIPv4Properties().Index;

                    lorbeRelTapAddressRaw = lorbeRelTapAddress;
                    lorbeRelTapInterfaceIndex = lorbeRelTapIntIndex;
                }
                catch (Exception e)
                {
                    // Any failure reading the adapter's properties leaves the driver untouched and
                    // returns 0.
                    Console.WriteLine(e.Message);
                    return 0;
                }

                newNatInterface.Address.Raw = lorbeRelTapAddressRaw;
                newNatInterface.InterfaceIndex = lorbeRelTapInterfaceIndex;

            }
            else if (protocol is VpnProtocol.Tcp or VpnProtocol.Udp)
            {
                // These protocols use only the tap lookup; if it finds nothing, no update happens.
                NetworkInterface? lorbeRelTapInterface = null;

                try
                {
                    lorbeRelTapInterface =
                        NetworkInterface
                            .GetAllNetworkInterfaces()
                            .GetLorbeRelTapInterface();
                }
                catch
                {
                    lorbeRelTapInterface = null;
                }

                if (lorbeRelTapInterface == null)
                {
                    return 0;
                }

                uint lorbeRelTapAddressRaw = 0;
                uint lorbeRelTapInterfaceIndex = 0;

                try
                {
                    var lorbeRelTapAddress = lorbeRelTapInterface
                        .GetIPProperties()
                        .UnicastAddresses.FirstOrDefault(uipa => uipa.Address.AddressFamily == AddressFamily.InterNetwork)
                        ?.Address.ToIp4().Address ?? 0;

                    var lorbeRelTapIntIndex = (uint)lorbeRelTapInterface.GetIPProperties().GetIPv4Properties().Index;

                    lorbeRelTapAddressRaw = lorbeRelTapAddress;
                    lorbeRelTapInterfaceIndex = lorbeRelTapIntIndex;
                }
                catch (Exception e)
                {
                    _logger.LogErrorReport(e, "NAT failed while updating driver interface");
                    return 0;
                }

                newNatInterface.Address.Raw = lorbeRelTapAddressRaw;
                newNatInterface.InterfaceIndex = lorbeRelTapInterfaceIndex;
            }
            else if (protocol == VpnProtocol.OpenVpnUdp)
            {
                // Uses the same adapter lookup as the fallback at the top of the method.
                NetworkInterface? valsaLiaIface = null;
                try
                {
                    valsaLiaIface = NetworkInterface.GetAllNetworkInterfaces().GetValsaLiaInterface();
                }
                catch
                {
                    valsaLiaIface = null;
                }

                if (valsaLiaIface == null)
                {
                    return 0;
                }

                uint valsaLiaAddressRaw;
                uint valsaLiaIntIndex;

                try
                {
                    var valsaLiaAddress = valsaLiaIface!
                        .GetIPProperties()
                        .UnicastAddresses!.FirstOrDefault(uipa => uipa.Address.AddressFamily == AddressFamily.InterNetwork)
                        ?.Address.ToIp4().Address ?? 0;

                    var valsaLiaIdx = (uint)valsaLiaIface.GetIPProperties().GetIPv4Properties().Index;

                    valsaLiaAddressRaw = valsaLiaAddress;
                    valsaLiaIntIndex = valsaLiaIdx;
                }
                catch (Exception e)
                {
                    _logger.LogErrorReport(e, "NAT failed while updating driver interface");
                    return 0;
                }

                newNatInterface.Address.Raw = valsaLiaAddressRaw;
                newNatInterface.InterfaceIndex = valsaLiaIntIndex;
            }
            else
            {
                _logger.LogError("NAT unknown vpn protocol {protocol}", protocol);

                return 0;
            }

            // For every VPN protocol the tunnel index comes from the adapter found at the top,
            // while InterfaceIndex comes from the protocol-specific adapter; for ValsaLia the two
            // are the same.
            newNatInterface.TunnelInterfaceIndex = vpnInterfaceInfo.Value.Interface;
        }
        else if (!isVpnOn || (!knownVpnStateChanged && !_isVpnEnabled))
        {
            // Prefers the repository's main adapter; when it returns null, the provider's first
            // filtered interface is used instead.
            var defaultInterfaceInfo = _mainNetworkAdapterInformation.GetAndUpdateMainNetworkAdapterInformation();
            if (vpnInterfaceInfo == null)
            {
                return 0;
            }

            if (defaultInterfaceInfo != null)
            {
                var defaultInterfaceIpAddressBytes = defaultInterfaceInfo.Ipv4Address?.GetAddressBytes();
                if (defaultInterfaceIpAddressBytes == null)
                {
                    _logger.LogWarning("Expected default interface Ipv4Address address bytes, but got nothing. Logic gap should be fixed.");
                    return 0;
                }

                newNatInterface.Address.Raw = BitConverter.ToUInt32(defaultInterfaceIpAddressBytes!);
                // The interface index is looked up again by matching the repository's adapter Name
                // against the live interface list.
                newNatInterface.InterfaceIndex = (uint)
                    NetworkInterface
                        .GetAllNetworkInterfaces()
                        .First(iface => iface.Name.Equals(defaultInterfaceInfo.Name))
                        .GetIPProperties()
                        .GetIPv4Properties()
                        .Index;

                newNatInterface.TunnelInterfaceIndex = vpnInterfaceInfo!.Value.Interface;
            }
            else
            {
                // Fallback path: no interface, or an interface with no address, results in 0 and
                // no driver update.
                var mainIface = _mainAdapterInformationProvider.GetMainNetworkInterface()
                    .FilteredInterfaces
                    .FirstOrDefault();

                if (mainIface == null)
                {
                    return 0;
                }

                var (address, index) = mainIface.GetInterfaceInfo();

                if (address == null)
                {
                    return 0;
                }

                newNatInterface.Address.Raw = BitConverter.ToUInt32(address.GetAddressBytes());
                newNatInterface.InterfaceIndex = index;
                newNatInterface.TunnelInterfaceIndex = vpnInterfaceInfo!.Value.Interface;
            }
        }
        else
        {
            return 0;
        }

        // The last clause makes a monitor call while the VPN is on (isVpnOn false, _isVpnEnabled
        // true) reconfigure the driver on every address change. A real state change from Handle
        // always reaches the driver here unless an earlier step returned 0.
        if (_natInterface.Address.Raw != newNatInterface.Address.Raw
            || _natInterface.InterfaceIndex != newNatInterface.InterfaceIndex
            || _natInterface.TunnelInterfaceIndex != newNatInterface.TunnelInterfaceIndex
            || _isVpnEnabled != isVpnOn)
        {
            // The stored set is updated before the driver call, so if the call fails, the next
            // identical set is not pushed again.
            _natInterface.Address.Raw = newNatInterface.Address.Raw;
            _natInterface.InterfaceIndex = newNatInterface.InterfaceIndex;
            _natInterface.TunnelInterfaceIndex = newNatInterface.TunnelInterfaceIndex;

            // VPN state and protocol are recorded only for real transitions. If the method
            // returned early above, they keep their old values, so the next Handle notification
            // tries again.
            if (knownVpnStateChanged)
            {
                _isVpnEnabled = isVpnOn;
                _currentVpnProtocol = protocol;
            }

            try
            {
                // If this throws, retVal stays 0 and only the exception is logged.
                retVal = DriverControl.SelsaLorConfigureInterfaces(_natInterface);
            }
            catch (Exception e)
            {
                _logger.LogErrorReport(e, "Nat failed while trying to configure interface");
            }

            if (retVal != 0)
            {
                _logger.LogError("Nat returned error {Result}", retVal);
            }

            return retVal;
        }

        return 0;
    }

    public RoutingManager(
        IMainNetworkAdapterInformationRepository mainNetworkAdapterInformation,
        VpnAdapterInformationProvider vpnAdapterInformationProvider,
        IMainAdapterInformationProvider mainAdapterInformationProvider,
        ILogger<RoutingManager> logger)
    {
        _mainNetworkAdapterInformation = mainNetworkAdapterInformation;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
        _mainAdapterInformationProvider = mainAdapterInformationProvider;
        _logger = logger;
        // Starts out matching the protocol parameter's default in UpdateDriverInterfaces.
        _currentVpnProtocol = VpnProtocol.ValsaLia;
    }

    /// <summary>
    /// Runs on the monitoring thread from Start until Stop signals handle 1 or registration fails.
    /// </summary>
    private void NetworkStateMonitoring()
    {
        NativeOverlapped overlapped = new NativeOverlapped();
        IntPtr handle = IntPtr.Zero;
        // The OS signals the AutoResetEvent at index 0 through this overlapped structure when an
        // address changes.
        overlapped.EventHandle = _waitHandles[0].SafeWaitHandle.DangerousGetHandle();

        while (_running)
        {
            // A registration fires only once, so it is renewed on every pass of the loop.
            var ret = NotifyAddrChange(ref handle, ref overlapped);
            // 997: Overlapped I/O operation is in progress.
            if (ret == 997)
            {
                // WaitAny returns the lowest signaled index, so 0 means an address change and 1
                // means Stop asked the loop to exit.
                var idx = WaitHandle.WaitAny(_waitHandles);
                if (idx != 0)
                {
                    // Cancels the pending registration before leaving so the OS stops using the
                    // overlapped structure.
                    CancelIPChangeNotify(ref overlapped);
                    break;
                }

                _logger.LogInformation("NAT intercepted network interfaces change");
                uint respond;
                lock (_updateLock)
                {
                    // Passing false without knownVpnStateChanged makes the update follow the
                    // stored VPN state.
                    respond = UpdateDriverInterfaces(false);
                }
                _logger.LogInformation("NAT updated driver interfaces with status {Status}", respond);
            }
            else
            {
                // A registration failure is logged and ends monitoring.
                _logger.LogError("[NAT] Failed to register for notification. {Result}", ret);
                break;
            }
        }
    }

    /// <summary>
    /// Order matters: the driver must be installed and configured before interfaces are pushed, and
    /// started before monitoring begins.
    /// </summary>
    public void Start()
    {
        InstallDriverIfNeeded();

        _logger.LogInformation("Starting to configuring nat");

        var retCode = DriverControl.SelsaLorConfigure(false, OnClientEvent);

        _logger.LogInformation("Response from configuring nat {Response}", retCode);
        _logger.LogInformation("Starting nat setting driver interfaces");

        // The result is ignored; a failure here still lets the driver start, and later
        // notifications can fill the interfaces in.
        _ = UpdateDriverInterfaces(false);

        _logger.LogInformation("Starting nat");

        retCode = DriverControl.SelsaLorStart();

        _logger.LogInformation("Response from starting nat {Response}", retCode);

        if (retCode != 0)
        {
            _logger.LogErrorReport(new SelsaLorException($"Nat was not started. Response from start : {retCode}"), $"Nat was not started. Response from start : {retCode}");

            // With _running false, Handle ignores every VPN notification until a later Start
            // succeeds.
            _running = false;
            _logger.LogInformation("Nat was not started. Running : {Running}", _running);
            return;
        }

        _logger.LogInformation("NAT starting Network Interface Monitoring Thread");

        // _running must be true before the thread starts or its loop exits at once; the reset
        // clears a stop signal left by an earlier Stop.
        _running = true;
        ((AutoResetEvent)_waitHandles[1]).Reset();

        _networkObservationThread = new Thread(NetworkStateMonitoring) { Name = "NetworkInterfaceMonitoring" };
        _networkObservationThread.Start();

        _logger.LogInformation("NAT started Network Interface Monitoring Thread");
    }

    /// <summary>
    /// Can run even if Start never launched the thread, in which case the join is skipped.
    /// </summary>
    public void Stop()
    {
        _logger.LogInformation("Stopping nat");

        _running = false;
        ((AutoResetEvent)_waitHandles[1]).Set();

        try
        {
            _networkObservationThread?.Join();
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "NAT failed to join observation thread");
        }
        finally
        {
            // Clearing the stored set makes the next Start's UpdateDriverInterfaces see a
            // difference and push fresh values; the driver is stopped even if the join threw.
            _natInterface.InterfaceIndex = 0;
            _natInterface.TunnelInterfaceIndex = 0;
            _natInterface.Address.Raw = 0;

            _ = DriverControl.SelsaLorStop();
        }
    }

    public void AddClients(IPAddress[] routingPeers, IPAddress[] localNetworkAccessList)
    {
        _logger.LogInformation("[NAT] Will add clients");

        var selsaLorClients = ConvertRoutingPeersToLibClient(routingPeers, localNetworkAccessList);
        var retCode = DriverControl.SelsaLorAddClients(selsaLorClients);

        _logger.LogInformation("[NAT] Response from adding clients to nat {Response}", retCode);
    }

    public void RemoveClients(IPAddress[] routingPeers, IPAddress[] localNetworkAccessList)
    {
        _logger.LogInformation("[NAT] Will remove clients");

        var selsaLorClients = ConvertRoutingPeersToLibClient(routingPeers, localNetworkAccessList);
        var retCode = DriverControl.SelsaLorRemoveClients(selsaLorClients);

        _logger.LogInformation("[NAT] Response from removing clients from nat {Response}", retCode);
    }

    private static List<SelsaLorClient> ConvertRoutingPeersToLibClient(IPAddress[] routingPeers, IPAddress[] localNetworkAccessList)
    {
        List<SelsaLorClient> natClientList = new List<SelsaLorClient>();
        foreach (var client in routingPeers)
        {
            SelsaLorClient nnc = new SelsaLorClient();
            // The first four address bytes are stored in network order, as in
            // UpdateDriverInterfaces.
            nnc.ClientAddress.Raw = BitConverter.ToUInt32(client.GetAddressBytes(), 0);
            nnc.HasLocalNetworkAccess = (byte)(localNetworkAccessList.Contains(client) ? 1 : 0);

            natClientList.Add(nnc);
        }

        return natClientList;
    }

    /// <summary>
    /// Passed as the client-event callback in Start; the body takes no action.
    /// </summary>
    private void OnClientEvent(SelsaLorConnectedClientInfo clientEvent)
    {
    }

    /// <summary>
    /// Starts an installed but stopped driver, or otherwise installs it from SelsaLor.sys next to
    /// the executing assembly; the install result is only logged and the driver is not started
    /// here.
    /// </summary>
    private void InstallDriverIfNeeded()
    {
        _logger.LogInformation("Checking if NAT is installed");

        var installed = DriverControl.SelsaLorIsDriverInstalled();
        if (installed)
        {
            var running = DriverControl.SelsaLorIsDriverStarted();
            _logger.LogInformation("NAT is installed. Is driver started {IsDriverStarted}", running);

            if (!running)
            {
                DriverControl.SelsaLorStartDriver();
            }

            return;
        }

        var fileName = Path
            .GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\SelsaLor.sys";

        _logger.LogInformation("Installing nat driver");
        DriverControl.SelsaLorInstallDriver(fileName);

        installed = DriverControl.SelsaLorIsDriverInstalled();
        _logger.LogInformation("Is nat driver installed successfully - {IsDriverInstalled}", installed);
    }

    /// <summary>
    /// Notifications are ignored until Start has succeeded, and transitional states are skipped.
    /// Every state other than Connected counts as VPN off.
    /// </summary>
    public Task Handle(OnNetworkStateChanged notification, CancellationToken cancellationToken)
    {
        if (!_running)
        {
            return Task.CompletedTask;
        }

        bool isVpnOn =
            notification.VPNState == VpnState.Connected;

        if (notification.VPNState is VpnState.Connecting or VpnState.Disconnecting)
        {
            return Task.CompletedTask;
        }

        _logger.LogInformation(
            "NAT got notification of network state change. VPN state is {VpnState}, protocol is {Protocol}, is vpn on {IsVpnOn}, previous vpn state {PreviousState}",
            notification.VPNState, notification.ConnectionProtocol, isVpnOn, _isVpnEnabled);

        lock (_updateLock)
        {
            // Only a change from the stored state triggers an update; the stored state itself is
            // updated inside UpdateDriverInterfaces.
            if (isVpnOn != _isVpnEnabled)
            {
                UpdateDriverInterfaces(isVpnOn, true, notification.ConnectionProtocol);
            }
        }

        return Task.CompletedTask;
    }
}
