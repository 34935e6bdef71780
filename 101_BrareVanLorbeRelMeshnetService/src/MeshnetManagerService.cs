/*
 * Runs the service side of meshnet: device keys, turning meshnet on and off, applying the network
 * map, NAT routing and firewall rules, plus a per-peer state cache and reactions to Windows logon
 * events. EnableMeshnet records the Windows user and device IP and hands a stored or newly
 * generated private key to the connection manager. Setup then decrypts and validates the map,
 * stores DERP servers, filters DNS hosts, configures the connection manager, applies firewall
 * rules and replays cached peer states. StartNat records in _isNewNatTurnedOn which NAT it
 * started; ReapplyRoutingPermissions and DisableMeshnet read that flag, and DisableMeshnet clears
 * it. Peer status events fill _vpnCachedState under _asyncLock, and many public methods log
 * failures and return Failure or an empty value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Network.Firewall;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.Network;
using BrareVan.Liberation.OS.Crypto;
using BrareVan.LorbeRel.Common;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.Service.Exceptions;
using BrareVan.LorbeRel.Meshnet.Service.Extensions;
using BrareVan.LorbeRel.Meshnet.Service.Firewall;
using BrareVan.LorbeRel.Meshnet.Service.Interfaces;
using BrareVan.LorbeRel.Meshnet.Service.Sens;
using BrareVan.LorbeRel.Network.Contracts;
using LorbeRel.Core;
using LorbeRel.Core.Contracts.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.DeviceKeys;
using LorbeRel.Service.Contracts.Interfaces;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.ServiceProxy;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class MeshnetManagerService
    : IMeshnetManagerService,
        IDisposable
{
    /// <summary>
    /// Defaults to a no-op delegate. It is invoked for every peer status event from the connection
    /// manager, and again by RefreshPeerStatusChangedFromCache for each cached peer still marked
    /// Connected.
    /// </summary>
    public Action<MeshnetPeerStatusArgs> MeshnetPeerStatusChanged { get; set; } = _ => { };

    private readonly IMeshnetConnectionManager _meshnetConnectionManager;
    private readonly IMeshnetMachineUuidProvider _machineUuidProvider;
    private readonly IValsaliaAdapterStateProvider _valsaliaAdapterStateProvider;
    private readonly IDerpServersRepository _derpServersRepository;
    private readonly IRandomEncryptionSession _randomEncryptionSession;
    private readonly ILogger _logger;
    private readonly IDraviRelRoutingManager _draviRelRoutingManager;
    private readonly IOptionsMonitor<SharedFeatureConfig> _featureConfig;
    private readonly IDeviceKeyProvider _keyProvider;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IFirewallManagement _firewallManagement;
    private readonly IRoutingManager _routingManager;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetFirewallInspector _firewallInspector;
    private readonly ISettingsManager _settingsManager;
    private readonly ISensEvents _sensEvents;
    private readonly IMeshnetMachineSecretProvider _meshnetMachineSecretProvider;
    private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;

    /// <summary>
    /// Serializes every read and write of _vpnCachedState across the event-driven UpdatePeerState,
    /// Setup's cache refresh and DisableMeshnet's clear, which can run at the same time.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();
    /// <summary>
    /// Last VpnState reported for each peer, keyed by hostname; later reports for the same hostname
    /// overwrite earlier ones.
    /// </summary>
    private readonly Dictionary<string, VpnState> _vpnCachedState = new();

    /// <summary>
    /// Three states: null means no NAT start is recorded (initially and after DisableMeshnet), true
    /// means the new NAT on _routingManager, false means the old NAT on _draviRelRoutingManager.
    /// Once false, StartNat keeps choosing the old NAT until DisableMeshnet resets the flag.
    /// </summary>
    private bool? _isNewNatTurnedOn;

    /// <summary>
    /// Written only through the MeshnetDeviceIP property so the adapter state provider always holds
    /// the same value.
    /// </summary>
    private string _meshnetDeviceIP = string.Empty;
    /// <summary>
    /// Windows user string passed to EnableMeshnet; SensEventHandler compares logon event user
    /// names against it. It stays empty until EnableMeshnet runs.
    /// </summary>
    private string _currentUser = string.Empty;

    public MeshnetManagerService(
        IMeshnetConnectionManager meshnetConnectionManager,
        IMeshnetMachineUuidProvider machineUuidProvider,
        IDraviRelRoutingManager draviRelRoutingManager,
        IOptionsMonitor<SharedFeatureConfig> featureConfig,
        IDeviceKeyProvider keyProvider,
        IDerpServersRepository derpServersRepository,
        IRandomEncryptionSession randomEncryptionSession,
        IVpnConnectionManager vpnConnectionManager,
        IFirewallManagement firewallManagement,
        ILogger<MeshnetManagerService> logger,
        IValsaliaAdapterStateProvider valsaliaAdapterStateProvider,
        IRoutingManager routingManager,
        IEventFacade eventFacade,
        ISensEvents sensEvents,
        IMeshnetFirewallInspector firewallInspector,
        ISettingsManager settingsManager,
        IMeshnetMachineSecretProvider meshnetMachineSecretProvider,
        IWhitelistedAppsProvider whitelistedAppsProvider)
    {
        _meshnetConnectionManager = meshnetConnectionManager;
        _machineUuidProvider = machineUuidProvider;
        _draviRelRoutingManager = draviRelRoutingManager;
        _featureConfig = featureConfig;
        _keyProvider = keyProvider;
        _derpServersRepository = derpServersRepository;
        _randomEncryptionSession = randomEncryptionSession;
        _vpnConnectionManager = vpnConnectionManager;
        _firewallManagement = firewallManagement;
        _routingManager = routingManager;
        _eventFacade = eventFacade;
        _firewallInspector = firewallInspector;
        _settingsManager = settingsManager;
        _logger = logger;
        _valsaliaAdapterStateProvider = valsaliaAdapterStateProvider;
        _sensEvents = sensEvents;
        _meshnetMachineSecretProvider = meshnetMachineSecretProvider;
        _whitelistedAppsProvider = whitelistedAppsProvider;

        // The constructor subscribes to connection manager errors, peer status changes and SENS
        // logon events. Dispose detaches the logon handler.
        _meshnetConnectionManager.ErrorOccurred += ErrorOccurred;
        _meshnetConnectionManager.PeerStatusChanged += PeerStatusChanged;
        _sensEvents.LogonEvent += SensEventHandler;
    }

    public void Dispose()
    {
        if (_sensEvents is not null)
        {
            _sensEvents.LogonEvent -= SensEventHandler;
        }
    }

    /// <summary>
    /// Re-read from the whitelisted apps provider on every access, so each caller gets the
    /// provider's current value.
    /// </summary>
    private string MelranexDropListenerProcessFileName =>
        _whitelistedAppsProvider.GetBridaLiaProcess();

    public string MeshnetDeviceIP
    {
        get => _meshnetDeviceIP;
        // The private setter copies each value to the adapter state provider. EnableMeshnet and
        // Setup are the writers.
        private set
        {
            _meshnetDeviceIP = value;
            _valsaliaAdapterStateProvider.MeshnetIpAddress = value;
        }
    }

    /// <summary>
    /// Returns the stored public key. On any failure it logs a report that includes network
    /// interface status and returns an empty string, so callers must treat empty as failure.
    /// </summary>
    public async Task<string> GetPublicKey(int activeUserId)
    {
        try
        {
            return await _keyProvider.GetPublicKey(activeUserId).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            var meshnetException = new MeshnetException(
                MeshnetExceptionType.MeshnetReturnedError,
                $"Failed to get Meshnet keys: {ex.Message}.",
                ex
            );
            meshnetException.Add(
                "NetworkInterfaces",
                ReportingCommands.GetNetworkInterfacesStatus()
            );
            _logger.LogErrorReport(meshnetException.StampStackTrace(), "Failed to get Meshnet keys");
            return string.Empty;
        }
    }

    /// <summary>
    /// Generates a new key pair and returns only its public half. Failure gives null, whereas
    /// GetPublicKey gives an empty string.
    /// </summary>
    public async Task<string?> GenerateKeys(int userId)
    {
        try
        {
            var keyPair = await _keyProvider.GenerateKeys(userId).ConfigureAwait(false);
            return keyPair.PublicKey;
        }
        catch (Exception ex)
        {
            MeshnetException meshnetException = new(
                MeshnetExceptionType.MeshnetReturnedError,
                $"Failed to generate Meshnet keys: {ex.Message}.",
                ex
            );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to generate Meshnet keys"
            );
            return null;
        }
    }

    /// <summary>
    /// Has no await, so it runs synchronously and returns an already completed task. With no SENS
    /// source it gives an empty array.
    /// </summary>
    public async Task<string[]> GetWindowsLoggedInUsers() =>
        _sensEvents is null ? Array.Empty<string>() : _sensEvents.GetLoggedInUsers();

    /// <summary>
    /// Returns the private key XOR-encrypted, using the user id in lowercase hex as the key. A
    /// missing key and a failure both return an empty array, so callers cannot tell the two apart.
    /// </summary>
    public async Task<byte[]> GetPrivateKey(int activeUserId)
    {
        try
        {
            var privateKey = await _keyProvider.GetPrivateKey(activeUserId).ConfigureAwait(false);
            if (privateKey is null)
            {
                return Array.Empty<byte>();
            }
            // Format "x" gives lowercase hex with no padding, e.g. user id 255 gives the key "ff"
            // and 16 gives "10".
            string key = activeUserId.ToString("x");
            return XorEncryptor.EncryptString(privateKey, key);
        }
        catch (Exception ex)
        {
            MeshnetException meshnetException = new(
                MeshnetExceptionType.MeshnetReturnedError,
                $"Failed to get Meshnet keys: {ex.Message}.",
                ex
            );
            meshnetException.Add(
                "NetworkInterfaces",
                ReportingCommands.GetNetworkInterfacesStatus()
            );
            _logger.LogErrorReport(meshnetException.StampStackTrace(), "Failed to get Meshnet keys");
            return Array.Empty<byte>();
        }
    }

    /// <summary>
    /// Points the firewall at the drop listener process, records the Windows user and device IP,
    /// makes sure a private key exists, then enables the connection manager. The key lookup and
    /// generation run before the try block, so exceptions there reach the caller instead of
    /// becoming Failure.
    /// </summary>
    public async Task<MeshnetReturnStatus> EnableMeshnet(
        int activeUserId,
        string meshnetDeviceIP,
        bool needToDelayStartup,
        string currentWindowsUsers
    )
    {
        _firewallManagement.SetMelranexDropListenerProcess(MelranexDropListenerProcessFileName);
        _currentUser = currentWindowsUsers;
        MeshnetDeviceIP = meshnetDeviceIP;

        var privateKey = await _keyProvider.GetPrivateKey(activeUserId).ConfigureAwait(false);
        if (string.IsNullOrEmpty(privateKey))
        {
            _logger.LogInformation("Could not find saved private key. Generating new one");
            // Generates a key pair when none is stored and reads the private key again, so Enable
            // receives the newly saved key.
            await _keyProvider.GenerateKeys(activeUserId).ConfigureAwait(false);
            privateKey = await _keyProvider.GetPrivateKey(activeUserId).ConfigureAwait(false);
        }

        _logger.LogDebug("Private key available: {HasPrivateKey}", !string.IsNullOrEmpty(privateKey));

        try
        {
            _logger.LogInformation("Enabling Meshnet");
            var enableStatus = await _meshnetConnectionManager
                .Enable(privateKey!, needToDelayStartup)
                .ConfigureAwait(false);

            // Only an exception from Enable or from mapping turns into Failure here; otherwise the
            // connection manager's status is mapped and returned.
            return MeshnetMapper.Map(enableStatus);
        }
        catch (Exception ex)
        {
            var meshnetException = new MeshnetEnableException(
                MeshnetExceptionType.MeshnetReturnedError,
                $"Failed to enable Meshnet: {ex.Message}.",
                ex
            );
            meshnetException.Add(
                "NetworkInterfaces",
                ReportingCommands.GetNetworkInterfacesStatus()
            );
            _logger.LogErrorReport(meshnetException, "Failed to enable Meshnet");
            return MeshnetReturnStatus.Failure;
        }
    }

    /// <summary>
    /// Starts routing for meshnet peers. When NatEnabled is off it returns Success without touching
    /// _isNewNatTurnedOn. A flag left null makes ReapplyRoutingPermissions add no clients and makes
    /// DisableMeshnet stop the old NAT.
    /// </summary>
    public async Task<MeshnetReturnStatus> StartNat()
    {
        if (!_featureConfig.CurrentValue.NatEnabled)
        {
            _logger.LogInformation("SelsaLor was not started, because it's disabled");
            return MeshnetReturnStatus.Success;
        }

        _logger.LogInformation("Starting SelsaLor flow...");
        try
        {
            // The new NAT is chosen only when UseSelsaLor is on and the flag is null or true.
            // Example: the first call after a disable with UseSelsaLor on sets true. If an earlier
            // call set false, later calls stay on the old NAT even after UseSelsaLor is turned on.
            if (_featureConfig.CurrentValue.UseSelsaLor && _isNewNatTurnedOn is not false)
            {
                // The flag is set before Start is called, so if Start throws, DisableMeshnet still
                // stops the NAT that was attempted.
                _isNewNatTurnedOn = true;
                _logger.LogInformation("Starting new NAT");
                _routingManager.Start();
            }
            else
            {
                _isNewNatTurnedOn = false;
                _logger.LogInformation("Starting old NAT");
                await _draviRelRoutingManager.StartNat().ConfigureAwait(false);
            }
            _logger.LogInformation("NAT startup finished");
            return MeshnetReturnStatus.Success;
        }
        catch (Exception ex)
        {
            MeshnetException selsaLorException = new(
                MeshnetExceptionType.MeshnetReturnedError,
                "Failed to start NAT library: " + ex.Message,
                ex
            );
            _logger.LogErrorReport(
                selsaLorException.StampStackTrace(),
                "Failed to start NAT library"
            );
            return MeshnetReturnStatus.Failure;
        }
    }

    /// <summary>
    /// Turns meshnet off in this order: disconnect any exit-node VPN, disable the connection
    /// manager, clear the peer cache, remove firewall rules, then stop whichever NAT was recorded.
    /// The mapped disable status is returned only after all of these steps run.
    /// </summary>
    public async Task<MeshnetReturnStatus> DisableMeshnet()
    {
        try
        {
            var currentMeshnetState = await GetMeshnetState().ConfigureAwait(false);
            // GetMeshnetState also returns Off when the state query fails, so a failed query ends
            // here with Success and no cleanup.
            if (currentMeshnetState == MeshnetState.Off)
            {
                return MeshnetReturnStatus.Success;
            }

            // The property pattern is true only for a connected VPN status that has a connection
            // flagged as an exit node connection. Any other status, including one with no
            // connection, gives false.
            bool isExitNodeConnectionActive =
                _vpnConnectionManager.VpnStatus is
                {
                    HasConnectionValue: true,
                    State: VpnState.Connected,
                    Connection.ExitNodeConnection: true
                };
            _logger.LogInformation(
                "Disabling Meshnet (is exit node connected: {IsExitNodeConnectionActive})",
                isExitNodeConnectionActive
            );

            if (isExitNodeConnectionActive)
            {
                await _vpnConnectionManager.Disconnect().ConfigureAwait(false);
            }

            var status = await _meshnetConnectionManager.Disable(false).ConfigureAwait(false);
            var turnOffResult = MeshnetMapper.Map(status);

            // Cleared under the lock so a concurrent UpdatePeerState cannot write into the
            // dictionary during the clear.
            using (await _asyncLock.LockAsync(CancellationToken.None).ConfigureAwait(false))
            {
                _vpnCachedState.Clear();
            }

            _logger.LogInformation("Disabling firewall rules");
            await DisableAppliedRules().ConfigureAwait(false);

            // Both null and false take the old NAT branch, so the old NAT is stopped when no start
            // was recorded.
            if (_isNewNatTurnedOn is true)
            {
                _logger.LogInformation("Stopping new NAT");
                _routingManager.Stop();
            }
            else
            {
                _logger.LogInformation("Stopping old NAT");
                _draviRelRoutingManager.StopNat();
            }
            // Resetting to null lets the next StartNat check UseSelsaLor again. The catch block
            // resets it too, so a failed disable still clears the NAT choice.
            _isNewNatTurnedOn = null;
            return turnOffResult;
        }
        catch (Exception ex)
        {
            var meshnetException = new MeshnetDisableException(
                MeshnetExceptionType.MeshnetReturnedError,
                $"Failed to disable Meshnet: {ex.Message}.",
                ex
            );
            meshnetException.Add(
                "NetworkInterfaces",
                ReportingCommands.GetNetworkInterfacesStatus()
            );
            _logger.LogErrorReport(meshnetException, "Failed to disable Meshnet");
            _isNewNatTurnedOn = null;
            return MeshnetReturnStatus.Failure;
        }
    }

    /// <summary>
    /// Applies a network map. The device IP is the map's first address, or empty when it has none.
    /// An empty IP leaves the device's own address out of the incoming-connection rules.
    /// </summary>
    public async Task<MeshnetReturnStatus> Setup(
        MeshnetMap mapSettings,
        string[] dnsAddresses
    )
    {
        try
        {
            MeshnetDeviceIP = mapSettings.Addresses.FirstOrDefault() ?? "";

            // The map payload is decrypted with this session's generated key. With a different key
            // the result is not a JSON object; the check below then throws, and the catch turns
            // that into Failure.
            var decryptedResponse = XorEncryptor.DecryptString(
                mapSettings.JsonResponse.Data,
                _randomEncryptionSession.GeneratedKey
            );

            _logger.LogDebug("Meshnet setup called with:\n {JsonResponse}", decryptedResponse);

            if (!IsJsonObject(decryptedResponse))
            {
                throw new InvalidDataException(
                    "Decrypted Meshnet map is not a valid JSON object, the app and the service most likely use different meshnet map keys"
                );
            }

            // Only DERP servers whose IPv4 string parses are stored.
            var derpServers = DerpServersToIpArray(mapSettings);
            _derpServersRepository.SetDerpServers(derpServers);

            // Entries that fail MeshnetDnsHostsValidator are dropped before they reach the
            // connection manager, and the count dropped is logged.
            var dnsHostEntries = FilterInvalidDnsHosts(mapSettings.GetAllDnsHosts());

            var setupStatus = await _meshnetConnectionManager
                .Setup(
                    decryptedResponse,
                    MeshnetDeviceIP,
                    dnsHostEntries,
                    ValsaliaConnectionActive()
                )
                .ConfigureAwait(false);

            _logger.LogInformation("Updating firewall rules");
            // Firewall rules are applied after the connection manager has been set up. Rule errors
            // are reported inside ApplyFirewallRules without throwing. A malformed peer address,
            // however, throws while the address list is built, so Setup returns Failure even
            // though the connection manager setup already ran.
            await ApplyFirewallRules(
                    PeersAllowingIncomingConnections(MeshnetDeviceIP, mapSettings.Peers),
                    PeersAllowingReceivingFiles(mapSettings.Peers)
                )
                .ConfigureAwait(false);
            // Drops cached peers that are missing from the new map and raises the status event
            // again for each remaining peer cached as Connected.
            await RefreshPeerStatusChangedFromCache(mapSettings.Peers).ConfigureAwait(false);

            _logger.LogInformation("Meshnet setup in service finished");
            return MeshnetMapper.Map(setupStatus);
        }
        catch (Exception exception)
        {
            var meshnetException = new MeshnetException(
                MeshnetExceptionType.MeshnetReturnedError,
                $"Failed to setup Meshnet: {exception.Message}.",
                exception
            );
            // dnsAddresses is used only in this error report; the DNS hosts passed to Setup come
            // from the map.
            meshnetException.Add("dnsAddresses", JoinedListOfItems(dnsAddresses));
            meshnetException.Add(
                "NetworkInterfaces",
                ReportingCommands.GetNetworkInterfacesStatus()
            );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to setup Meshnet"
            );
            return MeshnetReturnStatus.Failure;
        }
    }

    private void VerifyFirewallRules(string tag)
    {
        using var scope = _firewallInspector.CreateScope();
        _logger.LogInformation(
            "Verifying firewall rules {Tag}. IsProcessBlocked: {IsProcessBlocked}, IsMeshnetAllowed: {IsMeshnetAllowed}",
            tag,
            scope.IsProcessBlocked(MelranexDropListenerProcessFileName),
            scope.IsMeshnetAllowed()
        );
    }

    /// <summary>
    /// Rebuilds both firewall allow lists from string addresses. As in
    /// PeersAllowingIncomingConnections, the device's own IP joins the incoming list when set.
    /// Parsing is lazy and runs in the ToArray calls inside the try, so a malformed address gives
    /// Failure with both input lists in the report.
    /// </summary>
    public async Task<MeshnetReturnStatus> ReapplyPeersPermissions(
        string[] allowIncomingConnections,
        string[] allowReceivingFiles
    )
    {
        try
        {
            _logger.LogInformation("Updating firewall rules");
            var allowIncomingIPs = allowIncomingConnections.Select(IPAddress.Parse);

            if (!string.IsNullOrWhiteSpace(MeshnetDeviceIP))
            {
                allowIncomingIPs = allowIncomingIPs.Append(IPAddress.Parse(MeshnetDeviceIP));
            }

            var allowSendingIPs = allowReceivingFiles.Select(IPAddress.Parse);
            await ApplyFirewallRules(allowIncomingIPs.ToArray(), allowSendingIPs.ToArray())
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            var meshnetException = new MeshnetException(
                MeshnetExceptionType.MeshnetReturnedError,
                $"Failed to reapply peers permissions: {ex.Message}.",
                ex
            );
            meshnetException.Add("Whitelist", JoinedListOfItems(allowIncomingConnections));
            meshnetException.Add("MelranexDrop", JoinedListOfItems(allowReceivingFiles));
            meshnetException.Add(
                "NetworkInterfaces",
                ReportingCommands.GetNetworkInterfacesStatus()
            );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to reapply peers permissions"
            );
            return MeshnetReturnStatus.Failure;
        }
        return MeshnetReturnStatus.Success;
    }

    /// <summary>
    /// Parses both address lists and passes them to the NAT recorded by StartNat. While the flag is
    /// null, no NAT receives the clients but Success is still returned. A malformed address gives
    /// Failure.
    /// </summary>
    public async Task<MeshnetReturnStatus> ReapplyRoutingPermissions(
        string[] whiteListStr,
        string[] localNetworkAccessListStr
    )
    {
        try
        {
            _logger.LogInformation("Updating routing peers");
            var whiteListPeers = whiteListStr.Select(IPAddress.Parse).ToArray();
            _logger.LogInformation(
                "Whitelisted peers with allow traffic routing permission {IPs}",
                IpsStringBuilder(whiteListPeers)
            );
            var localNetworkPeers = localNetworkAccessListStr.Select(IPAddress.Parse).ToArray();
            _logger.LogInformation(
                "Whitelisted peers with allowed local network permission {IPs}",
                IpsStringBuilder(localNetworkPeers)
            );

            // The casts are safe because each branch first checks for null. The two tests amount
            // to "flag is false" and "flag is true".
            if (_isNewNatTurnedOn is not null && !(bool)_isNewNatTurnedOn)
            {
                _logger.LogInformation("Adding clients to old NAT");
                _draviRelRoutingManager.AddClients(whiteListPeers, localNetworkPeers);
            }
            else if (_isNewNatTurnedOn is not null && (bool)_isNewNatTurnedOn)
            {
                _logger.LogInformation("Adding clients to new NAT");
                _routingManager.AddClients(whiteListPeers, localNetworkPeers);
            }
            return MeshnetReturnStatus.Success;
        }
        catch (Exception ex)
        {
            var meshnetException = new MeshnetException(
                MeshnetExceptionType.MeshnetReturnedError,
                $"Failed to reapply routing permissions: {ex.Message}.",
                ex
            );
            meshnetException.Add("Whitelist", JoinedListOfItems(whiteListStr));
            meshnetException.Add("localNetworkAccessListStr", JoinedListOfItems(localNetworkAccessListStr));
            meshnetException.Add(
                "NetworkInterfaces",
                ReportingCommands.GetNetworkInterfacesStatus()
            );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to reapply routing permissions"
            );
            return MeshnetReturnStatus.Failure;
        }
    }

    /// <summary>
    /// The firewall call collects per-rule errors in a list rather than throwing. A non-empty list
    /// is reported and the method returns Failure. The finally block checks for and removes rules
    /// that block the listener process on every path, including the Failure returns.
    /// </summary>
    public async Task<MeshnetReturnStatus> AllowMelranexDropListenerPermissions()
    {
        List<Exception> generatedExceptions = new();
        try
        {
            _logger.LogInformation("Adding MelranexDrop listener firewall rule");
            _firewallManagement.AllowMelranexDropListener(
                "LorbeRel MelranexDrop Listener",
                "LorbeRel",
                generatedExceptions
            );

            if (!generatedExceptions.IsNullOrEmpty())
            {
                await FirewallExceptionsReporter
                    .Report(
                        _logger,
                        "Failed to apply MelranexDrop listener rule",
                        generatedExceptions,
                        CreateFirewallRulesException
                    )
                    .ConfigureAwait(false);
                return MeshnetReturnStatus.Failure;
            }

            _logger.LogInformation("Firewall listener rule for MelranexDrop applied");
            return MeshnetReturnStatus.Success;
        }
        catch (Exception allowMelranexDropException)
        {
            MeshnetException meshnetException = new(
                MeshnetExceptionType.NftExceptionOccurred,
                "Failed to apply MelranexDrop listener rule",
                allowMelranexDropException
            );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to apply MelranexDrop listener rule due to unexpected exception"
            );
            return MeshnetReturnStatus.Failure;
        }
        finally
        {
            // CleanupBlockingLorbeRelFirewallRules catches its own exceptions, so the finally
            // block does not replace this method's return value with an exception.
            await CleanupBlockingLorbeRelFirewallRules(MelranexDropListenerProcessFileName)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Maps the connection manager's state. Any failure is logged and reported as Off, which
    /// DisableMeshnet treats as already disabled.
    /// </summary>
    public async Task<MeshnetState> GetMeshnetState()
    {
        try
        {
            return MeshnetMapper.Map(
                await _meshnetConnectionManager.GetMeshnetState().ConfigureAwait(false)
            );
        }
        catch (Exception exception)
        {
            MeshnetException meshnetException =
                new(
                    MeshnetExceptionType.MeshnetReturnedError,
                    $"Failed to get Meshnet state: {exception.Message}.",
                    exception
                );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to get Meshnet state"
            );
            return MeshnetState.Off;
        }
    }

    /// <summary>
    /// Returns an empty string when the UUID cannot be read.
    /// </summary>
    public async Task<string> GetMachineUUID(MeshnetMachineUuidVersion version)
    {
        try
        {
            return await _machineUuidProvider.GetMachineUuid(version).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            var meshnetException = new MeshnetException(
                MeshnetExceptionType.MeshnetReturnedError,
                "Failed to get Meshnet machine UUID: " + ex.Message,
                ex
            );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to get Meshnet machine UUID"
            );
            return string.Empty;
        }
    }

    /// <summary>
    /// This method logs and then rethrows, so callers get the exception instead of a fallback
    /// value.
    /// </summary>
    public async Task<byte[]> GetMachineSecretKey()
    {
        try
        {
            return await _meshnetMachineSecretProvider.Get().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            var meshnetException = new MeshnetException(
                MeshnetExceptionType.MeshnetReturnedError,
                "Failed to get/create machine secret key. " + ex.Message,
                ex
            );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to get/create machine secret key."
            );
            throw;
        }
    }

    /// <summary>
    /// Has no catch, so provider exceptions reach the caller.
    /// </summary>
    public async Task<string> GetSavedUniqueMachineIdentifier()
    {
        return await _machineUuidProvider.GetSavedUniqueMachineIdentifier().ConfigureAwait(false);
    }

    /// <summary>
    /// SaveMachineUuid is synchronous, so this method finishes before its task is returned;
    /// failures are only logged.
    /// </summary>
    public async Task SaveMachineUuid(MeshnetMachineUuidVersion version)
    {
        try
        {
            _machineUuidProvider.SaveMachineUuid(version);
        }
        catch (Exception ex)
        {
            var meshnetException = new MeshnetException(
                MeshnetExceptionType.MeshnetReturnedError,
                "Failed to save Meshnet machine UUID: " + ex.Message,
                ex
            );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to save Meshnet machine UUID"
            );
        }
    }

    /// <summary>
    /// The UUID is deleted before the keys with no catch, so an exception from DeleteUuid skips
    /// DeleteKeys.
    /// </summary>
    public async Task CleanupKeys()
    {
        _machineUuidProvider.DeleteUuid();
        await _keyProvider.DeleteKeys().ConfigureAwait(false);
    }

    /// <summary>
    /// Keeps only entries that pass MeshnetDnsHostsValidator and logs how many were dropped.
    /// Example: 5 input entries with 2 invalid give a 3-entry dictionary and "Rejected 2". The
    /// input is a dictionary, so its keys are unique and ToDictionary cannot hit duplicates.
    /// </summary>
    private Dictionary<string, string> FilterInvalidDnsHosts(Dictionary<string, string> dnsHosts)
    {
        var validDnsHosts = dnsHosts
            .Where(host => MeshnetDnsHostsValidator.IsValidEntry(host.Key, host.Value))
            .ToDictionary(host => host.Key, host => host.Value);

        var rejectedCount = dnsHosts.Count - validDnsHosts.Count;
        if (rejectedCount > 0)
        {
            _logger.LogWarning(
                "Rejected {RejectedCount} Meshnet DNS host entries that failed validation",
                rejectedCount
            );
        }

        return validDnsHosts;
    }

    /// <summary>
    /// Formats a list for error reports: null gives "null", an empty list gives "[]", and two
    /// addresses give "[a,b]" with no spaces.
    /// </summary>
    private static string JoinedListOfItems<T>(IEnumerable<T> items)
    {
        return items is null
            ? "null"
            : "[" + string.Join(",", items.Select(it => it.ToString())) + "]";
    }

    /// <summary>
    /// True only when the root is a JSON object; arrays, scalars and unparsable text all give
    /// false.
    /// </summary>
    private static bool IsJsonObject(string json)
    {
        try
        {
            using var jsonDocument = JsonDocument.Parse(json);
            var jsonElement = jsonDocument.RootElement;
            return jsonElement.ValueKind == JsonValueKind.Object;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    /// <summary>
    /// Applies two independent rule sets, remote access and then file receiving, each with its own
    /// error list. A failure in the first set does not stop the second. Unexpected exceptions are
    /// logged without being rethrown, and collected rule errors go to FirewallExceptionsReporter.
    /// </summary>
    private async Task ApplyFirewallRules(
        IPAddress[] allowIncomingConnections,
        IPAddress[] allowReceivingFiles
    )
    {
        List<Exception> meshnetExceptions = new();
        try
        {
            // The firewall fills meshnetExceptions with per-rule errors instead of throwing; only
            // unexpected errors reach the catch below.
            _firewallManagement.AllowMeshnetRemoteAccess(
                "LorbeRel Meshnet Protection",
                "LorbeRel Meshnet Peers",
                "LorbeRel",
                allowIncomingConnections,
                meshnetExceptions
            );
        }
        catch (Exception exception)
        {
            MeshnetException meshnetException =
                new(
                    MeshnetExceptionType.MeshnetApplyFwRulesException,
                    "Failed to apply remote access rules",
                    exception
                );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to apply remote access rules due to unexpected exception"
            );
        }

        if (meshnetExceptions.IsNullOrEmpty())
        {
            _logger.LogInformation("Firewall rules for Meshnet applied");
        }
        else
        {
            await FirewallExceptionsReporter
                .Report(
                    _logger,
                    "Failed to apply remote access rules",
                    meshnetExceptions,
                    CreateFirewallRulesException
                )
                .ConfigureAwait(false);
        }

        List<Exception> dropExceptions = new();
        try
        {
            // Peers in allowReceivingFiles are the ones allowed to send files to this device, as
            // selected by PeersAllowingReceivingFiles.
            _firewallManagement.AllowMeshnetMelranexDrop(
                "LorbeRel Meshnet Protection",
                "LorbeRel MelranexDrop Peers",
                "LorbeRel",
                allowReceivingFiles,
                dropExceptions
            );
        }
        catch (Exception exception)
        {
            MeshnetException meshnetException =
                new(
                    MeshnetExceptionType.MeshnetApplyFwRulesException,
                    "Failed to apply MelranexDrop rules",
                    exception
                );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to apply MelranexDrop rules due to unexpected exception"
            );
        }

        if (dropExceptions.IsNullOrEmpty())
        {
            _logger.LogInformation("Firewall rules for MelranexDrop applied");
        }
        else
        {
            await FirewallExceptionsReporter
                .Report(
                    _logger,
                    "Failed to apply MelranexDrop rules",
                    dropExceptions,
                    CreateFirewallRulesException
                )
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// One firewall call removes both the meshnet and the file-drop rules. DisableMeshnet calls
    /// this, and it is also public for other callers.
    /// </summary>
    public async Task DisableAppliedRules()
    {
        List<Exception> meshnetExceptions = new();
        try
        {
            _firewallManagement.RemoveAllMeshnetAndMelranexDropRules(meshnetExceptions);
        }
        catch (Exception exception)
        {
            MeshnetException meshnetException =
                new(
                    MeshnetExceptionType.MeshnetRemoveFwRulesException,
                    "Failed to remove Meshnet and MelranexDrop firewall rules",
                    exception
                );
            _logger.LogErrorReport(
                meshnetException.StampStackTrace(),
                "Failed to remove Meshnet and MelranexDrop firewall rules due to unexpected exception"
            );
        }
        if (!meshnetExceptions.IsNullOrEmpty())
        {
            await FirewallExceptionsReporter
                .Report(
                    _logger,
                    "Failed to remove Meshnet and MelranexDrop firewall rules",
                    meshnetExceptions,
                    CreateFirewallRulesException
                )
                .ConfigureAwait(false);
        }
    }

    private static IPAddress[] PeersAllowingIncomingConnections(
        string ownMeshnetIpAddr,
        MeshnetMapPeer[] peers
    )
    {
        var ips = peers
            .Where(peer => peer.AllowIncomingConnections)
            .SelectMany(peer => peer.Addresses, (_, peerAddress) => IPAddress.Parse(peerAddress));

        if (!string.IsNullOrWhiteSpace(ownMeshnetIpAddr))
        {
            ips = ips.Append(IPAddress.Parse(ownMeshnetIpAddr));
        }

        return ips.ToArray();
    }

    /// <summary>
    /// Same selection for peers that may send files, without the device's own address.
    /// </summary>
    internal static IPAddress[] PeersAllowingReceivingFiles(MeshnetMapPeer[] peers)
    {
        return peers
            .Where(device => device.AllowPeerSendFiles)
            .SelectMany(
                peer => peer.Addresses,
                (_, peerAddress) => IPAddress.Parse(peerAddress)
            )
            .ToArray();
    }

    /// <summary>
    /// Wraps the manager's error in a TelioMeshnetException and logs it as a report; no state
    /// changes.
    /// </summary>
    private void ErrorOccurred(object? sender, MeshnetErrorOccurredEventArgs e)
    {
        _logger.LogErrorReport(
            new TelioMeshnetException(e.ManagerError),
            e.ManagerError.ErrorMessage
        );
    }

    /// <summary>
    /// Passes the status to subscribers synchronously, then starts the cache update without
    /// awaiting it, so the handler returns before the cache is written.
    /// </summary>
    private void PeerStatusChanged(object? sender, MeshnetPeerStatusArgs peerStatus)
    {
        MeshnetPeerStatusChanged?.Invoke(peerStatus);
        UpdatePeerState(peerStatus).SafeIgnore(_logger);
    }

    private async Task UpdatePeerState(MeshnetPeerStatusArgs peerStatus)
    {
        using (await _asyncLock.LockAsync(CancellationToken.None).ConfigureAwait(false))
        {
            _vpnCachedState[peerStatus.Hostname] = peerStatus.PeerState;
        }
    }

    /// <summary>
    /// Keeps the cache in step with the map's peers and replays connected states, all under the
    /// lock. Example: cache {a: Connected, b: Connected, c: Disconnected} with map peers {a, c}
    /// removes b and raises the event only for a.
    /// </summary>
    private async Task RefreshPeerStatusChangedFromCache(MeshnetMapPeer[] mapSettingsPeers)
    {
        using (await _asyncLock.LockAsync(CancellationToken.None).ConfigureAwait(false))
        {
            var peersExisting = new HashSet<string>();
            foreach (string hostname in mapSettingsPeers.Select(peer => peer.Hostname))
            {
                peersExisting.Add(hostname);
            }

            var keysToRemove = _vpnCachedState.Keys.Where(key => !peersExisting.Contains(key));

            // The keys are copied to an array first, because removing entries while enumerating
            // the dictionary's Keys would throw InvalidOperationException.
            var keysToRemoveArray = keysToRemove.ToArray();
            _logger.LogInformation("Identified non existing peers");
            foreach (string key in keysToRemoveArray)
            {
                _vpnCachedState.Remove(key);
            }
            _logger.LogInformation("Removed non existing peers");

            foreach (var item in _vpnCachedState)
            {
                if (item.Value == VpnState.Connected)
                {
                    MeshnetPeerStatusChanged?.Invoke(new MeshnetPeerStatusArgs(item.Value, item.Key));
                }
            }
        }
    }

    /// <summary>
    /// Peers whose IPv4 string does not parse are skipped, so an empty or unresolved entry never
    /// reaches the second, throwing Parse call.
    /// </summary>
    private static IPAddress[] DerpServersToIpArray(MeshnetMap mapSettings)
    {
        return mapSettings
            .DerpServers
            .Select(x => x.Ipv4)
            .Where(
                ipString =>
                    IPAddress.TryParse(ipString, out var _) // exclude unresolved DERP servers from list
            )
            .Select(IPAddress.Parse)
            .ToArray();
    }

    /// <summary>
    /// Checks whether a firewall rule blocks the listener process; if so, it removes matching rules
    /// and checks again. Whenever a block was found it logs a monitoring report with the removal
    /// count, whether the block remains, and any removal error messages. The check calls get fresh
    /// lists whose errors are discarded, and all exceptions are caught and logged.
    /// </summary>
    private async Task CleanupBlockingLorbeRelFirewallRules(string melranexDropListenerProcessFileName)
    {
        try
        {
            if (
                _firewallManagement.IsMelranexDropListenerBlocked(
                    melranexDropListenerProcessFileName,
                    "LorbeRel",
                    new List<Exception>()
                )
            )
            {
                var exceptions = new List<Exception>();
                _logger.LogWarning("Detected blocking firewall rule for LorbeRel process");
                var removedCount = _firewallManagement.RemoveMelranexDropListenerBlock(
                    melranexDropListenerProcessFileName,
                    "LorbeRel",
                    exceptions
                );
                _logger.LogInformation("Removed {Count} firewall rules", removedCount);
                var isStillBlocked = _firewallManagement.IsMelranexDropListenerBlocked(
                    melranexDropListenerProcessFileName,
                    "LorbeRel",
                    new List<Exception>()
                );
                if (isStillBlocked)
                {
                    _logger.LogWarning(
                        "Detected blocking firewall rule for LorbeRel process after removal"
                    );
                }
                _logger.LogErrorReport(
                    new LorbeRelFirewallBlockingRulesMonitoringException(
                        "Detected blocking firewall rule for LorbeRel process.",
                        removedCount,
                        isStillBlocked,
                        exceptions.Select(x => x.Message).ToArray()
                    ),
                    "Detected blocking firewall rule for LorbeRel process."
                );
            }
            else
            {
                _logger.LogInformation("No blocking LorbeRel rules detected");
            }
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(
                new MeshnetException(
                    MeshnetExceptionType.NftExceptionOccurred,
                    "Failed to validate/remove LorbeRel blocking firewall rules: " + ex.Message + ".",
                    ex
                ).StampStackTrace(),
                "Failed to validate/remove LorbeRel blocking firewall rules"
            );
        }
    }

    private static string IpsStringBuilder(IPAddress[] ipAddresses)
    {
        return ipAddresses.Aggregate(
            string.Empty,
            (current, ipAddress) => current + (ipAddress.ToString() + " ")
        );
    }

    /// <summary>
    /// Factory that FirewallExceptionsReporter uses to wrap each collected firewall error in a
    /// MeshnetException.
    /// </summary>
    private static Exception CreateFirewallRulesException(string message, Exception innerException) =>
        new MeshnetException(MeshnetExceptionType.MeshnetApplyFwRulesException, message, innerException);

    /// <summary>
    /// True only for a connected VPN with a connection whose request uses ValsaLiaUdp. The
    /// &amp;&amp; chain checks HasConnectionValue before Connection.Tag is read.
    /// </summary>
    private bool ValsaliaConnectionActive() =>
        _vpnConnectionManager.VpnStatus.State
            is VpnState.Connected
        && _vpnConnectionManager.VpnStatus.HasConnectionValue
        && ((ConnectionRequest)_vpnConnectionManager.VpnStatus.Connection.Tag).VpnProtocol == VpnProtocol.ValsaLiaUdp;

    public async Task<bool> ValidKeysExists(int userId)
    {
        return await _keyProvider.ValidKeysExists(userId).ConfigureAwait(false);
    }

    /// <summary>
    /// Event handler that is async void, so its exceptions cannot be observed by the caller; the
    /// try block covers the whole body and logs them. Nothing happens unless both the feature flag
    /// and the user setting allow multi-user turn-off.
    /// </summary>
    private async void SensEventHandler(object? sender, SensLogonEventArgs eventArgs)
    {
        try
        {
            if (
                !_featureConfig.CurrentValue.MeshnetMultiUserPreventionEnabled
                || !_settingsManager.IsMeshnetWindowsMultiUserTurnOffEnabled()
            )
            {
                return;
            }

            _logger.LogInformation(
                "SENS event raised {Event}, same user triggered SENS action - {IsMatch}",
                eventArgs.Type,
                eventArgs.UserName.Equals(_currentUser)
            );

            // && binds tighter than ||, so there are two cases: a Logon or SessionUnlock by a
            // different user, or a Logoff by the current user. Example with current user A: B
            // unlocks, so meshnet is disabled; A unlocks, so the branch below publishes a
            // reconnect event; A logging on does nothing. string.Equals here is ordinal and
            // case-sensitive.
            if (
                (eventArgs.Type is SensLogonEventType.Logon or SensLogonEventType.SessionUnlock)
                && !eventArgs.UserName.Equals(_currentUser)
                || (
                    eventArgs.Type == SensLogonEventType.Logoff
                    && eventArgs.UserName.Equals(_currentUser)
                )
            )
            {
                _logger.LogInformation("SENS disabling Meshnet");
                await DisableMeshnet();
            }
            else if (
                eventArgs.Type == SensLogonEventType.SessionUnlock
                && eventArgs.UserName.Equals(_currentUser)
            )
            {
                _logger.LogInformation("SENS triggering Meshnet refreshing");
                // Only a SessionUnlock by the same user reaches this branch. It publishes a
                // reconnect event instead of changing meshnet state here.
                await _eventFacade.Publish(new MeshnetSensReconnectEvent());
            }
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to handle multi users event");
        }
    }
}
