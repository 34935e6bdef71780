/*
 * Keeps a NAT driver pointed at the right network interfaces for mesh traffic. Start installs or
 * starts the driver, configures it, pushes an initial interface set and launches a thread that
 * waits on OS address-change notifications; Stop signals that thread, waits for it and stops the
 * driver. VPN state notifications and address changes both go through UpdateDriverInterfaces under
 * one shared lock. That method picks an outgoing interface (a VPN adapter or the main adapter)
 * plus the ValsaLia tunnel index, and sends them to the driver only when they differ from the
 * cached values. AddClients maps peer addresses into driver client records.
 */
using static SelsaLor.DriverControl;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.OS.Devices;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Extensions;
using BrareVan.Nat.Entities;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.Meshnet.Service.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class RoutingManager : IRoutingManager, IEventHandler<OnNetworkStateChanged>
{
    /// <summary>
    /// Win32 ERROR_IO_PENDING, the result NotifyAddrChange gives when an overlapped registration
    /// was accepted and will complete later.
    /// </summary>
    private const uint ErrorIoPending = 997;
    private readonly IMainNetworkAdapterInformationRepository _mainNetworkAdapterInformation;
    private readonly VpnAdapterInformationProvider _vpnAdapterInformationProvider;
    private readonly IMainAdapterInformationProvider _mainAdapterInformationProvider;
    private readonly ILogger<RoutingManager> _logger;
    /// <summary>
    /// Slot 0 is the event the OS signals on an address change and slot 1 is signalled by Stop;
    /// WaitAny returns the slot index, which is how the monitoring loop tells them apart.
    /// </summary>
    private readonly WaitHandle[] _waitHandles;
    /// <summary>
    /// Serialises UpdateDriverInterfaces between the notification handler and the monitoring
    /// thread, since both read and write _natInterface, _isVpnEnabled and _currentVpnProtocol.
    /// </summary>
    private readonly object _driverInterfacesLock = new();

    /// <summary>
    /// Last interface set sent to the driver; each freshly computed set is compared against it so
    /// the driver is only reconfigured when something changed.
    /// </summary>
    private SelsaLorInterface _natInterface;
    /// <summary>
    /// Changes only on calls made with knownVpnStateChanged set (from Handle); monitor calls read
    /// it to decide whether to keep routing through the VPN adapter.
    /// </summary>
    private bool _isVpnEnabled;
    private bool _isRunning;
    private Thread? _networkObservationThread;
    /// <summary>
    /// Protocol recorded with the last known VPN state change, reused when an address change
    /// arrives while the VPN is on.
    /// </summary>
    private VpnProtocol _currentVpnProtocol = VpnProtocol.ValsaLiaUdp;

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
        _waitHandles = new[] { new AutoResetEvent(false), new AutoResetEvent(false) };
    }

    public void Start()
    {
        // The driver must be present and running before the configure and start calls below.
        InstallDriverIfNeeded();

        _logger.LogInformation("Starting to configuring NAT");
        // The configure result is only logged; startup continues whatever it returns.
        var response = SelsaLorConfigure(false, OnClientEvent);
        _logger.LogInformation("Response from configuring NAT {Response}", response);

        _logger.LogInformation("Starting NAT setting driver interfaces");
        // knownVpnStateChanged stays false here, so the VPN path is still chosen if _isVpnEnabled
        // is already true from an earlier run.
        UpdateDriverInterfaces(false);

        _logger.LogInformation("Starting NAT");
        response = SelsaLorStart();
        _logger.LogInformation("Response from starting NAT {Response}", response);
        // A non-zero result means the driver did not start: no monitoring thread is created and
        // _isRunning is false, so Handle ignores notifications.
        if (response != 0)
        {
            _logger.LogErrorReport(new SelsaLorException($"Nat was not started. Response from start : {response}"),
                "NAT was not started. Response from start : {Response}", response);

            _isRunning = false;
            _logger.LogInformation("NAT was not started. Running : {Running}", _isRunning);
            return;
        }

        _logger.LogInformation("NAT starting Network Interface Monitoring Thread");
        _networkObservationThread =
            new Thread(MonitorNetworkState) { Name = "NetworkInterfaceMonitoring" };

        ((AutoResetEvent)_waitHandles[1]).Reset();
        // Must be true before the thread starts because its loop tests it on entry; the stop event
        // was reset just above so a Set left by an earlier Stop cannot end the new loop at once.
        _isRunning = true;
        _networkObservationThread.Start();
        _logger.LogInformation("NAT started Network Interface Monitoring Thread");
    }

    public void Stop()
    {
        _logger.LogInformation("Stopping NAT");
        // Clearing the flag and then signalling slot 1 makes the thread's WaitAny return 1, so it
        // cancels its pending notification and exits.
        _isRunning = false;
        ((AutoResetEvent)_waitHandles[1]).Set();

        try
        {
            // Waits for the loop to exit so it cannot reconfigure the driver after it is stopped;
            // the null-conditional call skips this when no thread was ever created.
            _networkObservationThread?.Join();
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "NAT failed to join observation thread");
        }
        finally
        {
            // Zeroing the cache makes the next UpdateDriverInterfaces after a restart see a
            // difference and resend the interfaces to the driver.
            _natInterface.InterfaceIndex = 0;
            _natInterface.TunnelInterfaceIndex = 0;
            _natInterface.Address.Raw = 0;
            SelsaLorStop();
        }
    }

    public void AddClients(IPAddress[] routingPeers, IPAddress[] localNetworkAccessList)
    {
        _logger.LogInformation("[NAT] Will add clients");
        // The whole peer list is sent in one call; the driver response is only logged.
        var response = SelsaLorAddClients(MapToNatClients(routingPeers, localNetworkAccessList));
        _logger.LogInformation("[NAT] Response from adding clients to NAT {Response}", response);
    }

    public Task Handle(OnNetworkStateChanged notification, CancellationToken ct)
    {
        // Nothing happens before a successful Start or after Stop, and Connecting/Disconnecting
        // are skipped so only settled states reach the driver.
        if (!_isRunning ||
            notification.VPNState is VpnState.Connecting or VpnState.Disconnecting)
        {
            return Task.CompletedTask;
        }

        var isVpnOn = notification.IsVpnOn;
        _logger.LogInformation(
            "NAT got notification of network state change. VPN state is {VPNState}, protocol is {Protocol}, is VPN on {IsVPNOn}, previous VPN state {PreviousState}",
            notification.VPNState,
            notification.ConnectionProtocol,
            isVpnOn,
            _isVpnEnabled);
        lock (_driverInterfacesLock)
        {
            // Reconfiguration is triggered here only when the on/off state flips; a protocol
            // change while the VPN stays on does not trigger it.
            if (isVpnOn != _isVpnEnabled)
            {
                UpdateDriverInterfaces(
                    isVpnOn,
                    true,
                    notification.ConnectionProtocol);
            }
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Builds one driver client per routing peer; a peer also present in localNetworkAccessList
    /// gets HasLocalNetworkAccess = 1, matched by IPAddress equality.
    /// </summary>
    private static List<SelsaLorClient> MapToNatClients(IPAddress[] routingPeers,
        IPAddress[] localNetworkAccessList)
    {
        var natClients = new List<SelsaLorClient>();

        foreach (var peer in routingPeers)
        {
            var client = new SelsaLorClient();
            client.ClientAddress.Raw = BitConverter.ToUInt32(peer.GetAddressBytes());
            client.HasLocalNetworkAccess = (byte)(localNetworkAccessList.Contains(peer) ? 1 : 0);

            natClients.Add(client);
        }

        return natClients;
    }

    /// <summary>
    /// Returns the driver's configure result, or 0 when nothing changed or an interface could not
    /// be resolved. knownVpnStateChanged is true only from Handle; Start and the monitoring thread
    /// pass false.
    /// </summary>
    private uint UpdateDriverInterfaces(bool isVpnOn, bool knownVpnStateChanged = false,
        VpnProtocol protocol = VpnProtocol.ValsaLiaUdp)
    {
        _logger.LogInformation(
            "UpdateDriverInterfaces is VPN on - {IsVPNOn}, known VPN state changed - {KnownVPNStateChanged}, protocol - {Protocol}",
            isVpnOn,
            knownVpnStateChanged,
            protocol);
        var natInterface = default(SelsaLorInterface);

        // The ValsaLia interface supplies TunnelInterfaceIndex on every path; if the provider
        // gives nothing the system interface list is searched, and without it no update is made.
        _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var valsaLiaInterface);
        var valsaLiaInterfaceInfo = valsaLiaInterface?.GetInterfaceInfo();
        if (!valsaLiaInterfaceInfo.HasValue)
        {
            var networkInterface =
                NetworkInterface.GetAllNetworkInterfaces().GetValsaLiaInterface();
            if (networkInterface is null)
            {
                _logger.LogInformation("Didn't find ValsaLia interface");
                return 0;
            }

            // Address is null when the interface has no IPv4 unicast address; the index is still
            // taken.
            IPAddress? address = networkInterface.GetIPProperties().UnicastAddresses.FirstOrDefault(x =>
                x.Address.AddressFamily == AddressFamily.InterNetwork)?.Address;

            valsaLiaInterfaceInfo = new(address, (uint)networkInterface.GetIPProperties().GetIPv4Properties().Index);
        }

        // Example: a monitor call with isVpnOn=false, known=false and _isVpnEnabled=true takes the
        // VPN path with _currentVpnProtocol, while a Handle call with isVpnOn=false, known=true
        // takes the main-adapter branch.
        if (isVpnOn || (!knownVpnStateChanged && _isVpnEnabled))
        {
            if (!knownVpnStateChanged && _isVpnEnabled)
            {
                protocol = _currentVpnProtocol;
            }

            // For ValsaLia the outgoing interface is the tunnel itself, so address and index both
            // come from valsaLiaInterfaceInfo.
            if (protocol == VpnProtocol.ValsaLiaUdp)
            {
                var addressBytes = valsaLiaInterfaceInfo.Value.Item1?.GetAddressBytes();
                if (addressBytes is null)
                {
                    _logger.LogWarning(
                        "Expected ValsaLiaAddress address bytes, but got nothing. Logic gap should be fixed");
                    return 0;
                }

                natInterface.Address.Raw = BitConverter.ToUInt32(addressBytes);
                natInterface.InterfaceIndex = valsaLiaInterfaceInfo.Value.Item2;
            }
            else if (protocol is VpnProtocol.Udp or VpnProtocol.Tcp)
            {
                NetworkInterface? networkInterface;
                try
                {
                    // An available interface is tried first and the TAP interface second; an
                    // exception from either lookup counts as not found.
                    networkInterface = NetworkInterface.GetAllNetworkInterfaces().GetAvailableInterface();
                }
                catch { networkInterface = null; }

                if (networkInterface is null)
                {
                    try
                    {
                        networkInterface = NetworkInterface.GetAllNetworkInterfaces().GetLorbeRelTapInterface();
                    }
                    catch { networkInterface = null; }

                    if (networkInterface is null)
                    {
                        return 0;
                    }
                }

                try
                {
                    var properties = networkInterface.GetIPProperties();
                    // With no IPv4 unicast address, Address becomes 0 while the index is still
                    // set.
                    natInterface.Address.Raw =
                        (uint?)properties.UnicastAddresses.FirstOrDefault(x =>
                            x.Address.AddressFamily == AddressFamily.InterNetwork)?.Address.ToIp4().Address ?? 0;
                    natInterface.InterfaceIndex = (uint)properties.GetIPv4Properties().Index;
                }
                catch (Exception exception)
                {
                    _logger.LogErrorReport(exception, "NAT failed while updating driver interface");
                    return 0;
                }
            }
            else if (protocol is VpnProtocol.Tcp or VpnProtocol.Udp)
            {
                NetworkInterface? networkInterface;
                try
                {
                    networkInterface = NetworkInterface.GetAllNetworkInterfaces().GetLorbeRelTapInterface();
                }
                catch { networkInterface = null; }

                if (networkInterface is null)
                {
                    return 0;
                }

                try
                {
                    var properties = networkInterface.GetIPProperties();
                    natInterface.Address.Raw =
                        (uint?)properties.UnicastAddresses.FirstOrDefault(x =>
                            x.Address.AddressFamily == AddressFamily.InterNetwork)?.Address.ToIp4().Address ?? 0;
                    natInterface.InterfaceIndex = (uint)properties.GetIPv4Properties().Index;
                }
                catch (Exception exception)
                {
                    _logger.LogErrorReport(exception, "NAT failed while updating driver interface");
                    return 0;
                }
            }
            else if (protocol is VpnProtocol.CalroRioTcp or VpnProtocol.CalroRioUdp)
            {
                // CalroRio protocols resolve their own adapter the same way; a failed lookup or an
                // exception returns 0 without touching the cache.
                NetworkInterface? networkInterface;
                try
                {
                    networkInterface = NetworkInterface.GetAllNetworkInterfaces().GetCalroRioInterface();
                }
                catch { networkInterface = null; }

                if (networkInterface is null)
                {
                    return 0;
                }

                try
                {
                    var properties = networkInterface.GetIPProperties();
                    natInterface.Address.Raw =
                        (uint?)properties.UnicastAddresses.FirstOrDefault(x =>
                            x.Address.AddressFamily == AddressFamily.InterNetwork)?.Address.ToIp4().Address ?? 0;
                    natInterface.InterfaceIndex = (uint)properties.GetIPv4Properties().Index;
                }
                catch (Exception exception)
                {
                    _logger.LogErrorReport(exception, "NAT failed while updating driver interface");
                    return 0;
                }
            }
            else
            {
                // An unhandled protocol leaves the driver and the cached state untouched.
                _logger.LogError("NAT unknown VPN protocol {Protocol}", protocol);
                return 0;
            }
        }
        else
        {
            // With the VPN off, the main adapter from the repository is preferred, falling back to
            // the first filtered interface from the main adapter provider.
            var defaultAdapterInformation = _mainNetworkAdapterInformation.GetAndUpdateMainNetworkAdapterInformation();
            if (defaultAdapterInformation is not null)
            {
                var addressBytes = defaultAdapterInformation.Ipv4Address?.GetAddressBytes();

                if (addressBytes is null)
                {
                    _logger.LogWarning(
                        "Expected default interface Ipv4Address address bytes, but got nothing. Logic gap should be fixed");
                    return 0;
                }

                natInterface.Address.Raw = BitConverter.ToUInt32(addressBytes);

                // The index is found by matching the adapter's name against the system interface
                // names.
                natInterface.InterfaceIndex = (uint)NetworkInterface.GetAllNetworkInterfaces().First(x =>
                        x.Name.Equals(defaultAdapterInformation.Name))
                    .GetIPProperties().GetIPv4Properties().Index;
            }
            else
            {
                var networkInterface = _mainAdapterInformationProvider.GetMainNetworkInterface().FilteredInterfaces
                    .FirstOrDefault();

                if (networkInterface is null)
                {
                    return 0;
                }

                (var address, var index) = networkInterface.GetInterfaceInfo();

                if (address is null)
                {
                    return 0;
                }

                natInterface.Address.Raw = BitConverter.ToUInt32(address.GetAddressBytes());
                natInterface.InterfaceIndex = index;
            }
        }

        // The tunnel index is the ValsaLia one whichever outgoing interface was chosen.
        natInterface.TunnelInterfaceIndex = valsaLiaInterfaceInfo.Value.Item2;
        // Because _isVpnEnabled != isVpnOn is part of the test, a monitor call (isVpnOn=false)
        // made while the VPN is on reaches the driver even with identical interfaces.
        if (_natInterface.Address.Raw != natInterface.Address.Raw ||
            _natInterface.InterfaceIndex != natInterface.InterfaceIndex ||
            _natInterface.TunnelInterfaceIndex != natInterface.TunnelInterfaceIndex ||
            _isVpnEnabled != isVpnOn)
        {
            _natInterface.Address.Raw = natInterface.Address.Raw;
            _natInterface.InterfaceIndex = natInterface.InterfaceIndex;
            _natInterface.TunnelInterfaceIndex = natInterface.TunnelInterfaceIndex;

            // Only Handle's calls record the VPN state and protocol; monitor calls update the
            // cached interfaces but leave _isVpnEnabled as it was, which keeps later monitor calls
            // on the VPN path.
            if (knownVpnStateChanged)
            {
                _isVpnEnabled = isVpnOn;
                _currentVpnProtocol = protocol;
            }

            uint response = 0;

            try
            {
                // An exception is logged and the method returns 0 as the response.
                response = SelsaLorConfigureInterfaces(_natInterface);
            }
            catch (Exception exception)
            {
                _logger.LogErrorReport(exception, "NAT failed while trying to configure interface");
            }

            if (response != 0)
            {
                _logger.LogError("NAT returned error {Result}", response);
            }

            return response;
        }

        return 0;
    }

    /// <summary>
    /// Runs on the monitoring thread. Each pass arms a one-shot NotifyAddrChange whose completion
    /// signals slot 0, waits for either an address change or Stop, and on a change recomputes the
    /// driver interfaces under the shared lock with isVpnOn=false, leaving the choice of VPN path
    /// to _isVpnEnabled.
    /// </summary>
    private void MonitorNetworkState()
    {
        var overlapped = default(NativeOverlapped);
        var handle = IntPtr.Zero;
        // Supplying an event in the overlapped structure makes NotifyAddrChange asynchronous: it
        // returns ERROR_IO_PENDING and the OS signals this event on the next address change.
        overlapped.EventHandle = _waitHandles[0].SafeWaitHandle.DangerousGetHandle();
        while (_isRunning)
        {
            // Registration is repeated each pass because each notification completes only once.
            var errorCode = NotifyAddrChange(ref handle, ref overlapped);

            if (errorCode != ErrorIoPending)
            {
                // A registration failure is logged and ends monitoring; address changes are no
                // longer followed.
                _logger.LogError("[NAT] Failed to register for notification. {Result}", errorCode);
                break;
            }

            // The auto-reset event clears when WaitAny returns, so the next pass waits for a fresh
            // change.
            var index = WaitHandle.WaitAny(_waitHandles);
            if (index != 0)
            {
                // Index 1 means Stop was called, so the pending registration is cancelled before
                // the thread exits.
                CancelIPChangeNotify(ref overlapped);
                break;
            }

            _logger.LogInformation("NAT intercepted network interfaces change");

            uint status;
            lock (_driverInterfacesLock)
            {
                status = UpdateDriverInterfaces(false);
            }
            _logger.LogInformation("NAT updated driver interfaces with status {Status}", status);
        }
    }

    private void OnClientEvent(SelsaLorConnectedClientInfo clientEvent) { }

    [DllImport("Iphlpapi.dll", SetLastError = true)]
    private static extern uint NotifyAddrChange(
        ref IntPtr handle,
        ref NativeOverlapped overlapped);

    [DllImport("Iphlpapi.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool CancelIPChangeNotify(ref NativeOverlapped notifyOverlapped);

    /// <summary>
    /// An installed driver is started only when it is not already running. Otherwise the driver is
    /// installed from SelsaLor.sys in the executing assembly's directory; the re-check result is
    /// only logged, and Start continues either way.
    /// </summary>
    private void InstallDriverIfNeeded()
    {
        _logger.LogInformation("Checking if NAT is installed");
        var isDriverInstalled = SelsaLorIsDriverInstalled();
        if (isDriverInstalled)
        {
            var isDriverStarted = SelsaLorIsDriverStarted();
            _logger.LogInformation("NAT is installed. Is driver started {IsDriverStarted}",
                isDriverStarted);
            if (!isDriverStarted)
            {
                SelsaLorStartDriver();
            }

            return;
        }

        _logger.LogInformation("Installing NAT driver");
        SelsaLorInstallDriver(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
            "\\SelsaLor.sys");

        isDriverInstalled = SelsaLorIsDriverInstalled();

        _logger.LogInformation("Is NAT driver installed successfully - {IsDriverInstalled}",
            isDriverInstalled);
    }
}
