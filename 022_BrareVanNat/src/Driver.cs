/*
 * Runs a NAT on the WinDivert driver: NatBuilder builds a NatConfiguration, wires client connect
 * and disconnect events to LocalNetworkDriverManager and opens the forward-layer handle at once,
 * while the network-layer handle opens only when the first client appears and stops when the last
 * leaves. Each listener thread loops over HandleNetworkPacket, which receives a packet, lets a
 * handler pick its target and state inside Gil.RunLocked, rewrites the outgoing interface when
 * needed and sends it on a background task. RunningState holds thread flags and handles;
 * RouteMapping holds clients, maps and gateway. NatBuilder also toggles adapter IPv4 forwarding
 * through netsh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MelranexDivertSharp.MelranexDivert;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Nat.Controllers;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Interfaces;
using BrareVan.Nat.Mapping;
using BrareVan.Nat.Mapping.Cleanup;
using BrareVan.Nat.Utilities;
using LorbeRel.WinDivert.Utils;
using static BrareVan.Nat.Utilities.Gil;
using static BrareVan.Nat.Utilities.ProcessLauncher;

// ReSharper disable ConvertClosureToMethodGroup

namespace BrareVan.Nat
{
    /// <summary>
    ///     Lorberel Nat using MelranexDivert Driver.
    /// </summary>
    public class LocalNetworkDriverManager
    {
        private readonly NatConfiguration _natConfiguration;
        private readonly RoutingOptions _routingOptions;
        /// <summary>
        /// Set of connected client addresses; a HashSet, so the same IP reported twice counts once
        /// and a later disconnect of it empties the entry in one step.
        /// </summary>
        private readonly HashSet<IPAddress> _routingPeerList;
        private readonly RunningState _runningState;

        public LocalNetworkDriverManager(NatConfiguration natConfiguration,
            RunningState runningState, RoutingOptions routingOptions)
        {
            _runningState = runningState;
            _natConfiguration = natConfiguration;
            _routingOptions = routingOptions;
            _routingPeerList = new HashSet<IPAddress>();
        }
        
        /// <summary>
        /// Adds the client and starts the network-layer listener only if it is not already running,
        /// so every client after the first just joins the set.
        /// </summary>
        public void NotifyNewClient(IPAddress ip)
        {
            _routingPeerList.Add(ip);
            if ((!_runningState.IsNetworkThreadRunning) && _routingPeerList.Count > 0)
            {
                StartDriver();
            }
        }

        /// <summary>
        /// Removing an address that is not in the set changes nothing, but if the set is already
        /// empty and the listener still runs, it is stopped here too.
        /// </summary>
        public void NotifyDisconnectedClient(IPAddress ip)
        {
            _routingPeerList.Remove(ip);
            if ((_runningState.IsNetworkThreadRunning) && _routingPeerList.Count == 0)
            {
                StopDriver();
            }
        }

        private void StartDriver()
        {
            // The running flag is raised before the thread is created because RunNetworkListener
            // loops only while IsNetworkThreadRunning is true; raising it afterwards could let the
            // loop exit at once.
            _runningState.StartNetworkPacketHandling();
            var handleLocalNetworkThread =
                PacketUtilities.DriverNetwork(_natConfiguration, WinDivertLayer.Network,
                    _natConfiguration.Handlers.OnLocalNetworkPacket);
            // The driver call returns a pair: the handle, which HandleNetworkPacket uses to send
            // local-bound packets, and the listener thread.
            _natConfiguration.Running.HandleLocalNetwork = handleLocalNetworkThread.Item1;
            _natConfiguration.Running.LocalMachineNetworkThread = handleLocalNetworkThread.Item2;
        }
        
        private void StopDriver()
        {
            _routingOptions.Log("Stopping network packet handling", MelranexLogLevel.Information);
            // Clearing the flag ends the RunNetworkListener loop at its next check; handles are
            // not touched here.
            _runningState.StopNetworkPacketHandling();
        }
    }

    public class NatBuilder : INatBuilder
    {
        /// <summary>
        /// Shared event holder: Start points its client callbacks at the driver manager, and the
        /// same instance is passed into each NatConfiguration and its PacketHandlers.
        /// </summary>
        private readonly InternalNatEvents _internalNatEvents = new InternalNatEvents();
        
        private LocalNetworkDriverManager _localNetworkDriverManager;
        
        private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;
        private readonly IMainAdapterInformationProvider _mainAdapterInformationProvider;
        private readonly INetworkInterfaceRepository _networkInterfaceRepository;

        private readonly ILoggerFactory _loggerFactory;
        public RoutingOptions Options { get; } = new RoutingOptions();

        public NatBuilder(IVpnAdapterInformationProvider vpnAdapterInformationProvider, ILoggerFactory loggerFactory, IMainAdapterInformationProvider mainAdapterInformationProvider, INetworkInterfaceRepository networkInterfaceRepository)
        {
            _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
            _loggerFactory = loggerFactory;
            _mainAdapterInformationProvider = mainAdapterInformationProvider;
            _networkInterfaceRepository = networkInterfaceRepository;
        }

        /// <summary>
        /// Runs Start through InstanceSafeWinDivertExecutor with the given driver path; the result
        /// is captured by the closure and stays null unless the executor runs the action.
        /// </summary>
        public INatConfiguration StartFromPath(string driverPath)
        {
            INatConfiguration result = null;
            new InstanceSafeWinDivertExecutor().Execute(() =>
            {
                result = Start();
            }, driverPath);
            return result;
        }

        /// <summary>
        /// Order matters: nat.Start subscribes to interface changes and sets the gateway, then
        /// client events are bound to a fresh LocalNetworkDriverManager, and only then is the
        /// forward-layer handle opened, so forward packets can already raise client events when
        /// they arrive.
        /// </summary>
        public INatConfiguration Start(INatConfiguration? optionalConfiguration = null)
        {
            var nat = new NatConfiguration(new SystemTimeProvider(), Options, _internalNatEvents,
                _vpnAdapterInformationProvider, _mainAdapterInformationProvider, _networkInterfaceRepository, _loggerFactory)
                { Clients = Array.Empty<IPAddress>() };
            nat.Start();
            _localNetworkDriverManager = new LocalNetworkDriverManager(nat, nat.Running, Options);
            _internalNatEvents.OnClientConnected = _localNetworkDriverManager.NotifyNewClient;
            _internalNatEvents.OnClientDisconnected = _localNetworkDriverManager.NotifyDisconnectedClient;
            var handleForwardNetworkThread = PacketUtilities.DriverForward(nat, WinDivertLayer.Forward, nat.Handlers.OnForwardPacket);
            nat.Running.HandleForwardNetwork = handleForwardNetworkThread.Item1;
            nat.Running.ForwardThread = handleForwardNetworkThread.Item2;
            return nat;
        }

        private string ShowNetworkInterfaces()
        {
            return GetCommandAsOutput("netsh", " interface ipv4 show interfaces");
        }

        public void EnableAdapterRouting(string adapterName)
        {
            var previousInterfaces = ShowNetworkInterfaces();
            // The string "-1" is treated as an unknown adapter and rejected before netsh changes
            // anything; the current interface list is put into the message.
            if (adapterName == "-1")
            {
                throw new CommandRunnerException($"Cannot ENABLE routing on an unknown adapter.\nCurrent interfaces:\n{previousInterfaces}");
            }

            // Double quotes are stripped so the name cannot end the quoted netsh argument early; a
            // null name becomes an empty quoted string.
            var safeAdapterName = adapterName?.Replace("\"", string.Empty);
            var output = Run("netsh",
                $"interface ipv4 set interface \"{safeAdapterName}\" forwarding=enabled");
            // The verbose listing is read back to check that the set command actually took effect.
            var forwardValue = Run("netsh",
                $"interface ipv4 show interfaces interface=\"{safeAdapterName}\" level=verbose");
            var doForwardingState = IsForwardingEnabled(forwardValue);
            if (doForwardingState == true)
            {
                return;
            }

            // The report joins the interface list from before, both command reports and a fresh
            // interface list, taken only when the check did not confirm forwarding.
            var report = $"Before interfaces:\n{previousInterfaces}\nOutput:\n{output.CommandReport()}\nForwarding Output:\n{forwardValue.CommandReport()}\nInterfaces:\n{ShowNetworkInterfaces()}";
            
            // A null state means the Forwarding value could not be found in the output; this case
            // logs an error and throws.
            if (doForwardingState == null)
            {
                Options.Log($"netsh did not found adapter while checking if forwarding is enabled.\nReport:\n{report}.", MelranexLogLevel.Error);
                throw new CommandRunnerException(report ?? "");
            }

            // A false state is only logged as an error; the method then returns normally.
            if (doForwardingState == false)
            {
                Options.Log($"netsh detected that forwarding is NOT enabled.\n{report}", MelranexLogLevel.Error);
            }
        }

        /// <summary>
        /// Mirrors EnableAdapterRouting, but after the "-1" check no outcome throws: a missing
        /// value or forwarding still on are only logged as warnings.
        /// </summary>
        public void DisableAdapterRouting(string adapterName)
        {
            var previousInterfaces = ShowNetworkInterfaces();
            if (adapterName == "-1")
            {
                throw new CommandRunnerException($"Cannot DISABLE routing on an unknown adapter.\nCurrent interfaces:\n{previousInterfaces}");
            }

            var safeAdapterName = adapterName?.Replace("\"", string.Empty);
            var output = Run("netsh",
                $"interface ipv4 set interface \"{safeAdapterName}\" forwarding=disabled");
            var forwardValue = Run("netsh",
                $"interface ipv4 show interfaces interface=\"{safeAdapterName}\" level=verbose");
            var doForwardingState = IsForwardingEnabled(forwardValue);
            if (doForwardingState == false)
            {
                return;
            }

            var report = $"Before interfaces:\n{previousInterfaces}\nOutput:\n{output.CommandReport()}\nForwarding Output:\n{forwardValue.CommandReport()}\nInterfaces:\n{ShowNetworkInterfaces()}";

            if (doForwardingState == null)
            {
                Options.Log($"netsh did not found adapter while checking if forwarding is disabled.\n{report}", MelranexLogLevel.Warning);
            }

            if (doForwardingState == true)
            {
                Options.Log($"netsh detected that forwarding is STILL enabled.\n{report}", MelranexLogLevel.Warning);
            }
        }

        /// <summary>
        /// Keeps only non-empty lines that contain a colon, then reads the value after the first
        /// colon of the Forwarding line. Example: "Forwarding:   enabled" splits to ["Forwarding",
        /// "enabled"] and returns true; "disabled" or any other text returns false.
        /// </summary>
        private bool? IsForwardingEnabled(CommandRunnerResult result)
        {
            var rawLines = result.Output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(t => t.Contains(":"))
                .ToArray();

            var line = IsForwardingKeyActive(rawLines);

            if (line == null)
            {
                // With no line containing "Forwarding", the twelfth colon line is used as a
                // fallback; null is returned only when there are 11 or fewer such lines.
                if(rawLines.Length <= 11)
                {
                    return null;
                }
                // Index 1 always exists here because every kept line holds at least one colon.
                line = SeparateForwarding(rawLines[11])[1];
            }

            return line.Equals("enabled", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the value part of the first line containing "Forwarding" (case-sensitive match),
        /// or null when none does.
        /// </summary>
        private string? IsForwardingKeyActive(string[] splitOutput)
        {
            // Example line is "Forwarding:            disabled".
            var forwardingValueString = splitOutput
                .Where(t => t.Contains("Forwarding"))
                .Select(t => t.Trim())
                .FirstOrDefault();

            if (forwardingValueString == null)
            {
                return null;
            }

            return SeparateForwarding(forwardingValueString)[1];
        }

        /// <summary>
        /// Splits on every colon, so a value that itself has a colon is cut short; callers read
        /// only element 1.
        /// </summary>
        private string[] SeparateForwarding(string forwardingKeyWithValue)
        {
            return forwardingKeyWithValue.Split(':')
                .Select(t => t.Trim())
                .ToArray();
        }
    }
        
    public class NatConfiguration : INatConfiguration
    {
        internal RunningState Running { get; } = new RunningState();
        
        /// <summary>
        /// Pool of packet buffers; HandleNetworkPacket takes one per receive and parks it once the
        /// packet is sent or discarded.
        /// </summary>
        private readonly PacketPool _packetPool = new PacketPool();

        private readonly RoutingOptions _routingOptions;
        private readonly INetworkInterfaceRepository _networkInterfaceRepository;
        private readonly TimedCleanup _cleanerTimer;
        public RouteMapping Routing { get; }

        public PacketHandlers Handlers { get; }

        /// <summary>
        /// Converts between IPAddress values and the IpV4 form stored in Routing.Clients on every
        /// get and set.
        /// </summary>
        public IPAddress[] Clients
        {
            get => Routing.Clients.ToIpAddresses();
            set => Routing.Clients = value.ToIp4();
        }

        public NatConfiguration(ITimeProvider timeProvider, RoutingOptions routingOptions, InternalNatEvents internalNatEvents, IVpnAdapterInformationProvider vpnAdapterInformationProvider, IMainAdapterInformationProvider mainAdapterInformationProvider, INetworkInterfaceRepository networkInterfaceRepository, ILoggerFactory loggerFactory)
        {
            _routingOptions = routingOptions;
            _networkInterfaceRepository = networkInterfaceRepository;
            // Routing is built first because Handlers and the cleanup callback both read it.
            Routing = new RouteMapping(routingOptions, vpnAdapterInformationProvider, loggerFactory, mainAdapterInformationProvider);
            Handlers = new PacketHandlers(timeProvider, routingOptions, Routing, internalNatEvents);
            // The cleanup callback prunes stale routing entries and then updates disconnected
            // clients; it is invoked after each handled packet and once more when a listener
            // thread ends.
            _cleanerTimer = new TimedCleanup(aTimeProvider =>
            {
                Routing.CleanUp(aTimeProvider);
                Handlers.UpdateDisconnectedClient();
            }, timeProvider, 10);
        }

        /// <summary>
        /// Subscribing here lets later interface changes refresh the gateway; Stop removes the same
        /// handler.
        /// </summary>
        public void Start()
        {
            _networkInterfaceRepository.NetworkInterfacesChanged += NetworkInterfaceRepositoryOnNetworkInterfacesChanged;
            Routing.UpdateGatewayAutomatically();
        }

        /// <summary>
        /// Runs a thread that handles forward-layer packets until IsForwardThreadRunning is cleared
        /// or a receive fails; an exception ends the loop and is logged as an interruption, not
        /// rethrown.
        /// </summary>
        internal Thread RunForwardNetworkListener(nint deviceToRead,
            Func<WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface, PacketState)> onForwardPacketTransformer)
        {
            _routingOptions.Log("Starting Forward Listener", MelranexLogLevel.Debug);
            return RunOnThread(() =>
            {
                _routingOptions.Log("Started handling forward network packets", MelranexLogLevel.Debug);
                try
                {
                    while (Running.IsForwardThreadRunning)
                    {
                        if (!HandleNetworkPacket(deviceToRead, onForwardPacketTransformer))
                        {
                            // A failed receive, such as on a closed handle, ends the loop.
                            break;
                        }

                        _cleanerTimer.Invoke();
                    }
                }
                catch 
                {
                    _routingOptions.Log("Forward listener thread interrupted", MelranexLogLevel.Information);
                }
                finally
                {
                    // Runs cleanup one last time whether the loop ended normally or by an
                    // exception.
                    _cleanerTimer.Invoke();
                }
            });
        }

        /// <summary>
        /// Same loop as RunForwardNetworkListener but keyed on IsNetworkThreadRunning, which
        /// LocalNetworkDriverManager raises and clears as clients come and go.
        /// </summary>
        internal Thread RunNetworkListener(nint deviceToRead,
            Func<WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface, PacketState)> onForwardPacketTransformer)
        {
            _routingOptions.Log("Starting Network Listener", MelranexLogLevel.Debug);
            return RunOnThread(() =>
            {
                _routingOptions.Log("Started handling network packets", MelranexLogLevel.Debug);
                try
                {
                    while (Running.IsNetworkThreadRunning)
                    {
                        if (!HandleNetworkPacket(deviceToRead, onForwardPacketTransformer))
                        {
                            break;
                        }

                        _cleanerTimer.Invoke();
                    }
                }
                catch
                {
                    _routingOptions.Log("Network listener thread interrupted", MelranexLogLevel.Information);
                }
                finally
                {
                    _cleanerTimer.Invoke();
                }
            });
        }

        /// <summary>
        /// Returns false only when the receive fails, which stops the calling loop; every other
        /// outcome returns true, and any send happens on a background task without waiting.
        /// </summary>
        public unsafe bool HandleNetworkPacket(nint handleReader,
                Func<WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface, PacketState)>
                    packetCallback)
        {
            var packet = _packetPool.New();
            if (!WinDivert.WinDivertRecv(handleReader, packet, out var address, out var readLen))
            {
                return false;
            }
            
            // Defaults used when the packet has no IPv4 header: the lambda returns early, no
            // branch below rewrites anything, and the packet is resent unchanged on the local
            // network handle.
            var (targetInterfaceSnapShot, packetStateSnapShot) = (TargetInterface.NetworkToLocalMachine, PacketState.Untouched);

            var shouldLogCurrentPacket = false;
            var ipPortPair = default(IpPortPair);
            // Parsing and the mapping callback run inside Gil.RunLocked; only the resulting target
            // and state are carried out so the rest runs outside it.
            Gil.RunLocked(() =>
            {
                var parseResult = WinDivert.WinDivertHelperParsePacket(packet, readLen);
                if (parseResult.IPv4Header == null)
                {
                    return;
                }

                var protocol = PacketUtilities.ToProtocol(parseResult);
                ipPortPair = PacketUtilities.GenerateNatTuple(parseResult);
                shouldLogCurrentPacket = _routingOptions.DoLogPacket(TargetInterface.Forward, ipPortPair);
                if (shouldLogCurrentPacket)
                {
                    _routingOptions.Log($"Packet protocol: {protocol}.", MelranexLogLevel.Debug);
                }
                

                var protocolMap = Routing.GetMap(PacketUtilities.ToProtocol(parseResult));

                (targetInterfaceSnapShot, packetStateSnapShot) =
                    packetCallback(parseResult, protocol, protocolMap);
            });

            // Dropped packets are neither sent nor parked.
            if (packetStateSnapShot == PacketState.Drop)
            {
                return true;
            }

            // With no target the buffer goes back to the pool and nothing is sent.
            if (targetInterfaceSnapShot == TargetInterface.None)
            {
                _packetPool.Park(packet);
                return true;
            }

            // Forward the original thing
            if (packetStateSnapShot == PacketState.Modified && targetInterfaceSnapShot == TargetInterface.Forward)
            {
                // Outbound rewritten packets go to the OpenVPN interface when it is active, and
                // inbound ones always go to the ValsaLia interface index.
                if (Routing.Gateway.ActiveVpnAdapter == TargetDevice.OpenVpn && address.Outbound)
                {
                    // The interface is rewritten only when a handler marked the packet Modified
                    // for the forward layer; Impostor is cleared and the VPN interface index from
                    // Routing.Gateway is set, chosen by ActiveVpnAdapter, which SetTargetDevice
                    // changes.
                    address.Impostor = false;
                    address.Network = new DataNetwork()
                    {
                        IfIdx = Routing.Gateway.OpenVpnInterface,
                        SubIfIdx = 0
                    };
                }
                else if (Routing.Gateway.ActiveVpnAdapter == TargetDevice.Valsalia || !address.Outbound)
                {
                    address.Impostor = false;
                    address.Network = new DataNetwork()
                    {
                        IfIdx = Routing.Gateway.ValsaLiaDeviceInterface,
                        SubIfIdx = 0
                    };
                }
            }

            // Packets rewritten for local delivery are sent out on the gateway's NetInterface.
            if (packetStateSnapShot == PacketState.ModifiedToLocal && targetInterfaceSnapShot == TargetInterface.NetworkToLocalMachine)
            {
                address.Impostor = false;
                address.Network = new DataNetwork()
                {
                    IfIdx = Routing.Gateway.NetInterface,
                    SubIfIdx = 0
                };
            }

            if (packetStateSnapShot == PacketState.Drop)
            {
                if (shouldLogCurrentPacket)
                {
                    _routingOptions.Log(() => $"Packet {ipPortPair} was dropped.", MelranexLogLevel.Debug);
                }
                return true;
            }

            Task.Run(() =>
            {
                if (shouldLogCurrentPacket)
                {
                    _routingOptions.Log("Start sending packet.", MelranexLogLevel.Debug);
                }
                // Checksums are recomputed because a handler may have rewritten addresses or
                // ports.
                WinDivert.WinDivertHelperCalcChecksums(packet, readLen, ref address, 0);
                uint pt = 0;
                // Forward-target packets go out on the forward handle; every other target uses the
                // local network handle, which StartDriver sets.
                WinDivert.WinDivertSend(targetInterfaceSnapShot == TargetInterface.Forward ? Running.HandleForwardNetwork : Running.HandleLocalNetwork,
                    packet, readLen, ref address, ref pt);
                // The buffer is parked only after the send, so the pool cannot hand it out while
                // it is still being sent.
                _packetPool.Park(packet);
                
                if (shouldLogCurrentPacket)
                {
                    _routingOptions.Log("Finish sending packet.", MelranexLogLevel.Debug);
                }
            });
            return true;
        }

        /// <summary>
        /// Unsubscribes from interface changes first so no gateway update runs during shutdown,
        /// then stops the running threads and disconnects all peers.
        /// </summary>
        public void Stop()
        {
            _routingOptions.Log("Stopping NAT.", MelranexLogLevel.Information);
            _networkInterfaceRepository.NetworkInterfacesChanged -= NetworkInterfaceRepositoryOnNetworkInterfacesChanged;
            Running.Stop(_routingOptions);
            Handlers.DisconnectAllPeers();
        }

        /// <summary>
        /// Changes which VPN interface index HandleNetworkPacket assigns to modified outbound
        /// forward packets.
        /// </summary>
        public void SetTargetDevice(TargetDevice activeInterface)
        {
            Routing.Gateway.ActiveVpnAdapter = activeInterface;
        }

        public void SetClientsRights(IPAddress clientIp, ClientRights clientRights)
        {
            Routing.SetClientsRights(clientIp.ToIp4(), clientRights);
        }

        public ClientRights GetClientRights(IPAddress address)
        {
            return Routing.GetClientRights(address.ToIp4());
        }

        private void NetworkInterfaceRepositoryOnNetworkInterfacesChanged(IReadOnlyCollection<System.Net.NetworkInformation.NetworkInterface> networkinterfaces)
        {
            Routing.UpdateGatewayAutomatically();
        }

    }
}
