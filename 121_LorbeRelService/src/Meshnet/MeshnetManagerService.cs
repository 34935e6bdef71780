/*
 * Drives a meshnet session for the service host. It manages per-user keys through the device key
 * provider, turns the meshnet on and off through the connection manager, and applies each received
 * map: device IP, relay server addresses, filtered DNS hosts, firewall rules and cached peer
 * state. It starts and stops NAT on one of two routing managers. The choice is recorded in
 * `_isNewNatTurnedOn` by `StartNat` and later read by `ReapplyRoutingPermissions` and
 * `DisableMeshnet`. Peer-state events fill a lock-guarded cache that `Setup` prunes and replays,
 * and Windows logon events can switch the meshnet off. Most public methods log a report and return
 * `Fail`, an empty value or `Off` instead of throwing.
 */
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.Network;
using BrareVan.Liberation.Network.Firewall;
using BrareVan.Liberation.OS.Crypto;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using Enums = BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using MeshnetMap = BrareVan.LorbeRel.Meshnet.Contracts.Models.MeshnetMap;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Infrastructure.DeviceKeys;
using IDeviceKeyProvider = LorbeRel.Infrastructure.DeviceKeys.IDeviceKeyProvider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LorbeRel.Service.Meshnet.Firewall;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Service.Sens;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Enums;
using LorbeRel.Service.Whitelist;
using System.Runtime.CompilerServices;
using LorbeRel.Shared;
using BrareVan.FendaTo.Core.Interfaces;
using LorbeRel.Service.Meshnet.Extensions;
using LorbeRel.Service.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Service.Settings.MessageRouting;
using IDraviRelRoutingManager = LorbeRel.Service.Meshnet.Routing.IDraviRelRoutingManager;

namespace LorbeRel.Service.Meshnet;

/// <summary>
/// Holds session state shared across calls (current user, device IP, chosen NAT implementation,
/// peer-state cache), so one instance is expected to serve the whole meshnet lifetime.
/// </summary>
public class MeshnetManagerService : IMeshnetManagerService, IDisposable
{
    private readonly IMeshnetConnectionManager _meshnetConnectionManager;
    private readonly IMeshnetMachineUuidProvider _machineUuidProvider;
    private readonly IValsaliaAdapterStateProvider _valsaliaAdapterStateProvider;
    private readonly IDerpServersRepository _derpServersRepository;
    private readonly IRandomEncryptionSession _randomEncryptionSession;
    private readonly ILogger _logger;
    private readonly IDraviRelRoutingManager _draviRelRoutingManager;
    private readonly ISharedFeatureConfig _featureConfig;
    private readonly IDeviceKeyProvider _keyProvider;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IFirewallManagement _firewallManagement;
    private readonly IRoutingManager _routingManager;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetFirewallInspector _firewallInspector;
    private readonly ISettingsManager _settingsManager;

    /// <summary>
    /// Starts as a no-op delegate so raising it with no subscribers does nothing; callers still use
    /// `?.Invoke` because the public setter can assign null.
    /// </summary>
    public Action<MeshnetPeerStatusArgs> MeshnetPeerStatusChanged { get; set; } = _ => {};

    private readonly AsyncLock _asyncLock = new ();
    /// <summary>
    /// Maps a peer hostname to the last `VpnState` reported for it; every read and write happens
    /// under `_asyncLock` because updates arrive from event callbacks concurrently with `Setup` and
    /// `DisableMeshnet`.
    /// </summary>
    private readonly Dictionary<string, VpnState> _vpnCachedState = new ();
    private readonly ISensEvents _sensEvents;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IMeshnetMachineSecretProvider _meshnetMachineSecretProvider;
    private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;
    /// <summary>
    /// Three states: null means NAT has not been started since the last disable, true means the
    /// `_routingManager` implementation is running and false means the `_draviRelRoutingManager`
    /// one is.
    /// </summary>
    private bool? _isNewNatTurnedOn = null;

    public MeshnetManagerService(
        IMeshnetConnectionManager meshnetConnectionManager,
        IMeshnetMachineUuidProvider machineUuidProvider,
        IDraviRelRoutingManager draviRelRoutingManager,
        ISharedFeatureConfig featureConfig,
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
        IWhitelistedAppsProvider whitelistedAppsProvider,
        IDeveloperAnalytics developerAnalytics
        )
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
        _developerAnalytics = developerAnalytics;
        _whitelistedAppsProvider = whitelistedAppsProvider;
        // These subscriptions route connection-manager errors into error reports and peer status
        // changes into both the public callback and the peer cache.
        _meshnetConnectionManager.ErrorOccurred += ErrorOccurred;
        _meshnetConnectionManager.PeerStatusChanged += PeerStatusChanged;
        // Logon notifications feed `SensEventHandler`, which may disable the meshnet when another
        // Windows user signs in.
        _sensEvents.LogonEvent += SensEventHandler;
    }

    /// <summary>
    /// Detaches only the logon handler added in the constructor; the null check covers a container
    /// that passed no SENS source.
    /// </summary>
    public void Dispose()
    {
        if (_sensEvents != null)
        {
            _sensEvents.LogonEvent -= SensEventHandler;
        }
    }

    /// <summary>
    /// Evaluated on every access, so each use asks the whitelist provider again rather than keeping
    /// a value.
    /// </summary>
    private string MelranexDropListenerProcessFileName => _whitelistedAppsProvider.GetBridaLiaProcess();

    private string _meshnetDeviceIP = string.Empty;

    /// <summary>
    /// Writing through the private setter keeps the adapter state provider's meshnet address equal
    /// to this value; both `EnableMeshnet` and `Setup` assign it.
    /// </summary>
    public string MeshnetDeviceIP
    {
        get => _meshnetDeviceIP;
        private set
        {
            _meshnetDeviceIP = value;
            _valsaliaAdapterStateProvider.MeshnetIpAddress = value;
        }
    }

    /// <summary>
    /// Holds the Windows user string passed to `EnableMeshnet`; logon events are compared to it
    /// with case-sensitive `Equals`, and before the first enable it is the empty string, so any
    /// named user differs from it.
    /// </summary>
    private string _currentUser = string.Empty;

    /// <summary>
    /// Any provider failure becomes an error report that also carries the network interface status,
    /// and the caller gets an empty string instead of an exception.
    /// </summary>
    public async Task<string> GetPublicKey(int activeUserId)
    {
        try
        {
            return await _keyProvider.GetPublicKey(activeUserId).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to get Meshnet keys: {ex.Message}.", ex);
            error.Add("NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus());
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to get Meshnet keys");
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns only the public half of the new pair; on failure it returns null rather than the
    /// empty string that `GetPublicKey` uses, so callers must handle both.
    /// </summary>
    public async Task<string> GenerateKeys(int userId)
    {
        try
        {
            KeyPair keyPair = await _keyProvider.GenerateKeys(userId).ConfigureAwait(false);
            return keyPair.PublicKey;
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to generate Meshnet keys: {ex.Message}.", ex);
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to generate Meshnet keys");
            return null;
        }
    }

    /// <summary>
    /// Marked async but awaits nothing, so it completes synchronously with the logged-in user names
    /// or an empty array when no SENS source exists.
    /// </summary>
    public async Task<string[]> GetWindowsLoggedInUsers()
    {
        return _sensEvents != null ? _sensEvents.GetLoggedInUsers() : Array.Empty<string>();
    }

    /// <summary>
    /// Never hands back the key as plain text: it is XOR-encrypted with the user id written as
    /// lowercase hex, e.g. id 26 gives key "1a". A missing key and a failure both yield an empty
    /// array, so callers cannot tell them apart.
    /// </summary>
    public async Task<byte[]> GetPrivateKey(int activeUserId)
    {
        try
        {
            string? privateKey = await _keyProvider.GetPrivateKey(activeUserId).ConfigureAwait(false);
            if (privateKey == null)
            {
                return Array.Empty<byte>();
            }

            string key = activeUserId.ToString("x");
            return XorEncryptor.EncryptString(privateKey, key);
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to get Meshnet keys: {ex.Message}.", ex);
            error.Add("NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus());
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to get Meshnet keys");
            return Array.Empty<byte>();
        }
    }

    public async Task<MeshnetReturnStatus> EnableMeshnet(int activeUserId, string meshnetDeviceIP, bool needToDelayStartup, string currentWindowsUsers)
    {
        // Tells firewall management which process the file-receiving listener rules target before
        // anything else in the enable path runs.
        _firewallManagement.SetMelranexDropListenerProcess(MelranexDropListenerProcessFileName);

        _currentUser = currentWindowsUsers;
        MeshnetDeviceIP = meshnetDeviceIP;
        // The key lookup and any regeneration happen before the try block, so exceptions from the
        // key provider reach the caller instead of becoming `Fail`.
        string? privateKey = await _keyProvider.GetPrivateKey(activeUserId).ConfigureAwait(false);
        if (string.IsNullOrEmpty(privateKey))
        {
            _logger.LogInformation("Could not find saved private key. Generating new one");
            // With no stored key, a new pair is generated and the private half is read back; the
            // null-forgiving use below relies on this second read succeeding.
            await _keyProvider.GenerateKeys(activeUserId).ConfigureAwait(false);
            privateKey = await _keyProvider.GetPrivateKey(activeUserId).ConfigureAwait(false);
        }

        try
        {
            _logger.LogInformation("Enabling meshnet");
            // `needToDelayStartup` is passed straight to the connection manager; its enum result
            // is translated to the service-level status by `MeshnetMapper`.
            Enums.MeshnetReturnStatus retVal = await _meshnetConnectionManager.Enable(privateKey!, needToDelayStartup).ConfigureAwait(false);
            return MeshnetMapper.Map(retVal);
        }
        catch (Exception ex)
        {
            var error = new MeshnetEnableException(MeshnetExceptionType.Unknown, $"Failed to enable Meshnet: {ex.Message}.", ex);
            error.Add("NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus());
            _logger.LogErrorReport(error, "Failed to enable Meshnet");
            
            return MeshnetReturnStatus.Fail;
        }
    }
    
    /// <summary>
    /// When the feature config reports NAT as disabled, nothing starts and `Ok` is returned with
    /// `_isNewNatTurnedOn` left as it was.
    /// </summary>
    public async Task<MeshnetReturnStatus> StartNat()
    {
        _logger.LogInformation("[NAT] Starting SelsaLor flow...");

        try
        {
            _logger.LogInformation("Beginning of NAT startup");
            if (await _featureConfig.IsNatEnabled().ConfigureAwait(false))
            {
                var useNewNat = await _featureConfig.UseSelsaLor().ConfigureAwait(false);
                // The pattern binds before `&&`, so this reads "flag on AND the state is null or
                // true". Once old NAT was chosen (false), a later call stays on old NAT even if
                // the flag turns on, until `DisableMeshnet` resets the state to null. Example:
                // first call with the flag off sets false; a second call with the flag on still
                // starts old NAT.
                if (useNewNat && _isNewNatTurnedOn is null or true)
                {
                    _isNewNatTurnedOn = true;
                    _logger.LogInformation("Starting new NAT");
                    _developerAnalytics.SendDeveloperAnalyticsEvent("[NAT] starting new nat", LogLevel.Information);
                    _routingManager.Start();
                }
                else
                {
                    _isNewNatTurnedOn = false;
                    _logger.LogInformation("Starting old NAT");
                    _developerAnalytics.SendDeveloperAnalyticsEvent("[NAT] starting old nat", LogLevel.Information);
                    await _draviRelRoutingManager.StartNat().ConfigureAwait(false);
                }

                _logger.LogInformation("NAT startup finished");
            }
            
            return MeshnetReturnStatus.Ok;
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, "Failed to start NAT library: " + ex.Message, ex);
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to start NAT library");
            return MeshnetReturnStatus.Fail;
        }
    }

    public async Task<MeshnetReturnStatus> DisableMeshnet()
    {
        try
        {
            // `GetMeshnetState` returns `Off` when it fails, so a failed state query also ends
            // here with `Ok`; this early return leaves `_isNewNatTurnedOn` untouched.
            if (await GetMeshnetState().ConfigureAwait(false) == MeshnetState.Off)
            {
                return MeshnetReturnStatus.Ok;
            }

            // True only when a VPN connection is present, connected, and flagged as an exit node
            // connection; such a VPN is disconnected before meshnet goes down.
            bool isExitNodeConnectionActive =
                _vpnConnectionManager.VpnStatus is { HasConnectionValue: true, State: VpnState.Connected } vpnStatus
                && vpnStatus.Connection?.ExitNodeConnection is true;
            _logger.LogInformation("Disabling meshnet (is exit node connected: {IsExitNodeConnectionActive})", isExitNodeConnectionActive);
            if (isExitNodeConnectionActive)
            {
                await _vpnConnectionManager.Disconnect().ConfigureAwait(false);
            }

            // The connection manager's result becomes the method's return value, while the cache,
            // firewall and NAT cleanup below still run regardless of that result.
            Enums.MeshnetReturnStatus disableStatus = await _meshnetConnectionManager.Disable(false)
                .ConfigureAwait(false);
            MeshnetReturnStatus turnOffResult = MeshnetMapper.Map(disableStatus);

            // The cache is cleared under the same lock that peer-status updates take, so an update
            // arriving during disable cannot interleave with the clear.
            using (await _asyncLock.LockAsync().ConfigureAwait(false))
            {
                _vpnCachedState.Clear();
            }

            _logger.LogInformation("Disabling firewall rules");
            await DisableAppliedRules().ConfigureAwait(false);
            // Only an explicit true stops the new routing manager; both false and null (NAT never
            // started) take the old-NAT stop path.
            if (_isNewNatTurnedOn is true)
            {
                _logger.LogInformation("Stopping new NAT");
                _developerAnalytics.SendDeveloperAnalyticsEvent("[NAT] stopping new nat", LogLevel.Information);
                _routingManager.Stop();
            }
            else
            {
                _logger.LogInformation("Stopping old NAT");
                _developerAnalytics.SendDeveloperAnalyticsEvent("[NAT] stopping old nat", LogLevel.Information);
                _draviRelRoutingManager.StopNat();
            }

            // Resetting to null on both success and failure lets the next `StartNat` choose an
            // implementation afresh.
            _isNewNatTurnedOn = null;
            return turnOffResult;
        }
        catch (Exception ex)
        {
            var error = new MeshnetDisableException(MeshnetExceptionType.Unknown, $"Failed to disable Meshnet: {ex.Message}.", ex);
            error.Add("NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus());
            _logger.LogErrorReport(error, "Failed to disable Meshnet");
            _isNewNatTurnedOn = null;
            return MeshnetReturnStatus.Fail;
        }
    }

    /// <summary>
    /// The map is applied in order: device IP, decrypted map JSON, relay servers, DNS hosts,
    /// connection manager setup, firewall rules, then the peer cache. An exception at any step
    /// returns `Fail`, even if earlier steps already took effect.
    /// </summary>
    public async Task<MeshnetReturnStatus> Setup(MeshnetMap mapSettings, string[] dnsAddresses)
    {
        try
        {
            // The first address in the map becomes the device IP; with no addresses it is set to
            // the empty string, which later keeps the own address out of the incoming-connection
            // rules.
            MeshnetDeviceIP = mapSettings.Addresses.FirstOrDefault() ?? "";

            // The map JSON arrives XOR-encrypted with the key generated by the random encryption
            // session, so that session must have produced the key before `Setup` is called.
            string jsonResponse = XorEncryptor.DecryptString(mapSettings.JsonResponse.Data, _randomEncryptionSession.GeneratedKey);
            
            _logger.LogDebug("Meshnet setup called with:\n {jsonResponse}", jsonResponse);

            IPAddress[] derpServers = DerpServersToIpArray(mapSettings);
            _derpServersRepository.SetDerpServers(derpServers);
            Dictionary<string, string> hostDictionary = mapSettings.GetAllDnsHosts();
            // Host entries that fail `IsValidEntry` are dropped before reaching the connection
            // manager.
            Dictionary<string, string> safeHostDictionary = FilterInvalidDnsHosts(hostDictionary);

            Enums.MeshnetReturnStatus setupStatus = await _meshnetConnectionManager.Setup(
                    jsonResponse,
                    MeshnetDeviceIP,
                    safeHostDictionary,
                    ValsaliaConnectionActive())
                    .ConfigureAwait(false);

            _logger.LogInformation("Updating firewall rules");
            // Peers granted incoming connections, plus this device's own address, go into the
            // remote-access rule, and peers allowed to send files go into the file rule.
            // `ApplyFirewallRules` reports its own errors, so a firewall failure does not change
            // the returned status.
            await ApplyFirewallRules(
                PeersAllowingIncomingConnections(MeshnetDeviceIP, mapSettings.Peers),
                PeersAllowingReceivingFiles(mapSettings.Peers)
            ).ConfigureAwait(false);

            // Runs after firewall rules are in place so that replayed "connected" events describe
            // peers the new map still contains.
            await RefreshPeerStatusChangedFromCache(mapSettings.Peers).ConfigureAwait(false);
            _logger.LogInformation("Meshnet setup in service finished");

            return MeshnetMapper.Map(setupStatus);
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to setup Meshnet: {ex.Message}.", ex);
            error.Add("dnsAddresses", JoinedListOfItems(dnsAddresses));
            error.Add("NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus());
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to setup Meshnet");
            return MeshnetReturnStatus.Fail;
        }
    }

    /// <summary>
    /// Opens a disposable inspector scope only for the duration of one log line that records
    /// whether the listener process is blocked and whether meshnet traffic is allowed.
    /// </summary>
    private void VerifyFirewallRules(string tag)
    {
        using (var firewallInspector = _firewallInspector.CreateScope())
	    {
            _logger.LogInformation("Verifying firewall rules {tag}. IsProcessBlocked: {isProcessBlocked} IsMeshnetAllowed: {isMeshnetAllowed} ",
                tag, firewallInspector.IsProcessBlocked(MelranexDropListenerProcessFileName), firewallInspector.IsMeshnetAllowed());
        }
    }

    /// <summary>
    /// Inputs are textual IPs; `IPAddress.Parse` runs lazily at `ToArray`, so one malformed entry
    /// throws there and the whole call returns `Fail` with no rules applied.
    /// </summary>
    public async Task<MeshnetReturnStatus> ReapplyPeersPermissions(
        string[] allowIncomingConnections, string[] allowReceivingFiles)
    {
        try
        {
            _logger.LogInformation("Updating firewall rules");

            IEnumerable<IPAddress> allowIncomingConnectionAddresses = allowIncomingConnections
                .Select(IPAddress.Parse);

            // Mirrors `PeersAllowingIncomingConnections`: this device's own meshnet address is
            // always added to the incoming list when one is known.
            if (!string.IsNullOrWhiteSpace(MeshnetDeviceIP))
            {
                allowIncomingConnectionAddresses = allowIncomingConnectionAddresses
                    .Append(IPAddress.Parse(MeshnetDeviceIP));
            }

            IEnumerable<IPAddress> allowReceivingFilesAddresses = allowReceivingFiles
                .Select(IPAddress.Parse);

            await ApplyFirewallRules(
                allowIncomingConnectionAddresses.ToArray(),
                allowReceivingFilesAddresses.ToArray())
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to reapply peers permissions: {ex.Message}.", ex);
            error.Add("Whitelist", JoinedListOfItems(allowIncomingConnections));
            error.Add("MelranexDrop", JoinedListOfItems(allowReceivingFiles));
            error.Add("NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus());
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to reapply peers permissions");
            return MeshnetReturnStatus.Fail;
        }

        return MeshnetReturnStatus.Ok;
    }

    /// <summary>
    /// Pushes two address lists to whichever NAT implementation `StartNat` chose: peers allowed to
    /// route traffic and peers allowed local network access.
    /// </summary>
    public async Task<MeshnetReturnStatus> ReapplyRoutingPermissions(
        string[] whiteListStr, string[] localNetworkAccessListStr)
    {
        try
        {
            _logger.LogInformation("Updating routing peers");

            IPAddress[] whiteList = whiteListStr.Select(IPAddress.Parse).ToArray();
            _logger.LogInformation(
                "Whitelisted peers with allow traffic routing permission {ips}", IpsStringBuilder(whiteList));

            IPAddress[] localNetworkAccessList = localNetworkAccessListStr.Select(IPAddress.Parse).ToArray();
            _logger.LogInformation(
                "Whitelisted peers with allowed local network permission {ips}", IpsStringBuilder(localNetworkAccessList));

            // When NAT has not been started (null), neither manager is updated, yet the method
            // still returns `Ok`.
            if (_isNewNatTurnedOn is false)
            {
                _logger.LogInformation("Adding clients to old nat");
                _draviRelRoutingManager.AddClients(whiteList, localNetworkAccessList);
            }
            else if (_isNewNatTurnedOn is true)
            {
                _logger.LogInformation("Adding clients to new nat");
                _routingManager.AddClients(whiteList, localNetworkAccessList);
            }
            
            return MeshnetReturnStatus.Ok;
        }
        catch (Exception ex)
        {
            MeshnetException error = new (
                MeshnetExceptionType.Unknown, $"Failed to reapply routing permissions: {ex.Message}.", ex);
            error.Add("Whitelist", JoinedListOfItems(whiteListStr));
            error.Add("localNetworkAccessListStr", JoinedListOfItems(localNetworkAccessListStr));
            error.Add("NetworkInterfaces", ReportingCommands.GetNetworkInterfacesStatus());
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to reapply routing permissions");
            return MeshnetReturnStatus.Fail;
        }
    }

    /// <summary>
    /// Failures come back in two ways: entries added to `exceptions` by firewall management, which
    /// are reported and give `Fail`, and thrown exceptions, which are tagged
    /// `LorbeRelExecutableBlocked`.
    /// </summary>
    public async Task<MeshnetReturnStatus> AllowMelranexDropListenerPermissions()
    {
        var exceptions = new List<Exception>();
        try
        {
            _logger.LogInformation("Adding MelranexDrop listener firewall rule");
            _firewallManagement.AllowMelranexDropListener("LorbeRel MelranexDrop Listener", "LorbeRel", exceptions);
            if (!exceptions.IsNullOrEmpty())
            {
                await FirewallExceptionsReporter.Report(_logger,
                    "Failed to apply MelranexDrop listener rule", exceptions).ConfigureAwait(false);
                return MeshnetReturnStatus.Fail;
            }

            _logger.LogInformation("Firewall listener rule for MelranexDrop applied.");
            return MeshnetReturnStatus.Ok;
        }
        catch (Exception ex)
        {
            var error = new MeshnetException(MeshnetExceptionType.LorbeRelExecutableBlocked, "Failed to apply MelranexDrop listener rule", ex);
            _logger.LogErrorReport(error.StampStackTrace(), $"Failed to apply MelranexDrop listener rule due to unexpected exception");
            return MeshnetReturnStatus.Fail;
        }
        finally
        {
            // Runs on every exit path, including the early `Fail` return, so blocking rules for
            // the listener process are checked after each attempt.
            await CleanupBlockingLorbeRelFirewallRules(MelranexDropListenerProcessFileName).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Falls back to `Off` on failure, which `DisableMeshnet` treats as "already off".
    /// </summary>
    public async Task<MeshnetState> GetMeshnetState()
    {
        try
        {
            Enums.MeshnetState disableStatus = await _meshnetConnectionManager.GetMeshnetState().ConfigureAwait(false);
            return MeshnetMapper.Map(disableStatus);
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to get Meshnet state: {ex.Message}.", ex);
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to get Meshnet state");
            return MeshnetState.Off;
        }
    }

    public async Task<string> GetMachineUUID(MeshnetMachineUuidVersion version)
    {
        try
        {
            return await _machineUuidProvider.GetMachineUuid(version).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to get Meshnet machine UUID: {ex.Message}", ex);
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to get Meshnet machine UUID");
            return string.Empty;
        }
    }

    /// <summary>
    /// Unlike its neighbours, this method logs and then rethrows, so callers see the original
    /// exception.
    /// </summary>
    public async Task<byte[]> GetMachineSecretKey()
    {
        try
        {
            return await _meshnetMachineSecretProvider.Get().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to get/create machine secret key. {ex.Message}", ex);
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to get/create machine secret key.");
            throw;
        }
    }

    /// <summary>
    /// No error handling here; provider exceptions reach the caller.
    /// </summary>
    public async Task<string> GetSavedUniqueMachineIdentifier()
    {
        return await _machineUuidProvider.GetSavedUniqueMachineIdentifier().ConfigureAwait(false);
    }

    /// <summary>
    /// The provider call is synchronous; failures are logged and swallowed, so the caller cannot
    /// tell whether the UUID was saved.
    /// </summary>
    public async Task SaveMachineUuid(MeshnetMachineUuidVersion version)
    {
        try
        {
            _machineUuidProvider.SaveMachineUuid(version);
        }
        catch (Exception ex)
        {
            MeshnetException error = new (MeshnetExceptionType.Unknown, $"Failed to save Meshnet machine UUID: {ex.Message}", ex);
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to save Meshnet machine UUID.");
        }
    }

    /// <summary>
    /// The UUID is deleted before the keys; an exception from either propagates, and a failure in
    /// the first skips key deletion.
    /// </summary>
    public async Task CleanupKeys()
    {
        _machineUuidProvider.DeleteUuid();
        await _keyProvider.DeleteKeys().ConfigureAwait(false);
    }

    /// <summary>
    /// Keeps only entries whose key passes `IsValidEntry` with its value and logs how many were
    /// dropped; e.g. 5 entries with 2 failing yield 3 kept and a warning of 2.
    /// </summary>
    private Dictionary<string, string> FilterInvalidDnsHosts(Dictionary<string, string> dnsHosts)
    {
        Dictionary<string, string> safeHostDictionary = dnsHosts
            .Where(host => host.Key.IsValidEntry(host.Value))
            .ToDictionary(host => host.Key, host => host.Value);

        int rejectedCount = dnsHosts.Count - safeHostDictionary.Count;
        if (rejectedCount > 0)
        {
            _logger.LogWarning("Rejected {rejectedCount} meshnet DNS host entries that failed validation", rejectedCount);
        }

        return safeHostDictionary;
    }

    /// <summary>
    /// Formats items for error reports, e.g. ["a","b"] becomes "[a,b]"; a null sequence becomes the
    /// literal "null" rather than throwing.
    /// </summary>
    private static string JoinedListOfItems<T>(IEnumerable<T> items)
    {
        return items != null
            ? $"[{string.Join(",", items.Select(it => it.ToString()))}]"
            : "null";
    }

    /// <summary>
    /// Applies two independent rule sets; a failure in the remote-access stage, whether thrown or
    /// collected, does not stop the file-receiving stage. Errors are only logged and reported, so
    /// callers never learn of them from a return value.
    /// </summary>
    private async Task ApplyFirewallRules(
        IPAddress[] allowIncomingConnections, IPAddress[] allowReceivingFiles)
    {
        var exceptions = new List<Exception>();
        try
        {
            // Firewall management appends per-rule failures to `exceptions` instead of throwing;
            // the catch handles anything that still escapes.
            _firewallManagement.AllowMeshnetRemoteAccess(
                "LorbeRel Meshnet Protection",
                "LorbeRel Meshnet Peers",
                "LorbeRel",
                allowIncomingConnections,
                exceptions);
        }
        catch (Exception ex)
        {
            var error = new MeshnetException(MeshnetExceptionType.ApplyFirewallRules, "Failed to apply remote access rules", ex);
            _logger.LogErrorReport(error.StampStackTrace(), $"Failed to apply remote access rules due to unexpected exception");
        }
        if (exceptions.IsNullOrEmpty())
        {
            _logger.LogInformation("Firewall rules for Meshnet applied");
        }
        else
        {
            await FirewallExceptionsReporter.Report(
                _logger,
                "Failed to apply remote access rules",
                exceptions)
                .ConfigureAwait(false);
        }

        // A fresh list keeps the remote-access errors out of the file-receiving report below.
        exceptions = [];
        try
        {
            _firewallManagement.AllowMeshnetMelranexDrop(
                "LorbeRel Meshnet Protection",
                "LorbeRel MelranexDrop Peers",
                "LorbeRel",
                allowReceivingFiles,
                exceptions);
        }
        catch (Exception ex)
        {
            var error = new MeshnetException(MeshnetExceptionType.ApplyFirewallRules, "Failed to apply melranex drop rules", ex);
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to apply melranex drop rules due to unexpected exception");
        }
        if (exceptions.IsNullOrEmpty())
        {
            _logger.LogInformation("Firewall rules for MelranexDrop applied");
        }
        else
        {
            await FirewallExceptionsReporter.Report(
                _logger,
                "Failed to apply melranex drop rules",
                exceptions)
                .ConfigureAwait(false);
        }

        await Task.CompletedTask.ConfigureAwait(false);
    }

    /// <summary>
    /// Public so it can be called outside the disable path; it uses the same two failure channels
    /// as `ApplyFirewallRules` and never throws for firewall errors.
    /// </summary>
    public async Task DisableAppliedRules()
    {
        List<Exception> exceptions = new List<Exception>();
        try
        {
            _firewallManagement.RemoveAllMeshnetAndMelranexDropRules(exceptions);
        }
        catch (Exception ex)
        {
            var error = new MeshnetException(MeshnetExceptionType.RemoveFirewallRules, "Failed to remove Meshnet and MelranexDrop firewall rules", ex);
            _logger.LogErrorReport(error.StampStackTrace(), $"Failed to remove Meshnet and MelranexDrop firewall rules due to unexpected exception");
        }

        if (!exceptions.IsNullOrEmpty())
        {
            await FirewallExceptionsReporter.Report(
                _logger,
                "Failed to remove Meshnet and MelranexDrop firewall rules",
                exceptions).ConfigureAwait(false);
        }

        await Task.CompletedTask.ConfigureAwait(false);
    }

    private static IPAddress[] PeersAllowingIncomingConnections(
        string ownMeshnetIpAddr,
        MeshnetMapPeer[] peers)
    {
        IEnumerable<IPAddress> allowIncomingConnections = peers
            .Where(peer => peer.AllowIncomingConnections)
            .SelectMany(peer => peer.Addresses, (_, peerAddress) => IPAddress.Parse(peerAddress));

        if (!string.IsNullOrWhiteSpace(ownMeshnetIpAddr))
        {
            allowIncomingConnections = allowIncomingConnections.Append(IPAddress.Parse(ownMeshnetIpAddr));
        }

        return allowIncomingConnections.ToArray();
    }

    /// <summary>
    /// Same flattening as above but keyed on `AllowPeerSendFiles`, with no own address added.
    /// </summary>
    internal static IPAddress[] PeersAllowingReceivingFiles(
        MeshnetMapPeer[] peers)
        => peers
            .Where(device => device.AllowPeerSendFiles)
            .SelectMany(peer => peer.Addresses, (_, peerAddress) => IPAddress.Parse(peerAddress))
            .ToArray();

    /// <summary>
    /// Wraps the manager's error in a `TelioMeshnetException` so it goes through the same
    /// error-report path as other failures.
    /// </summary>
    private void ErrorOccurred(object? sender, MeshnetErrorOccurredEventArgs e)
    {
        _logger.LogErrorReport(new TelioMeshnetException(e.ManagerError), e.ManagerError.ErrorMessage);
    }

    private void PeerStatusChanged(object? sender, MeshnetPeerStatusArgs peerStatus)
    {
        // Subscribers are notified before the cache is updated; the update is fire-and-forget,
        // with failures handled by `SafeIgnore`.
        MeshnetPeerStatusChanged?.Invoke(peerStatus);
        UpdatePeerState(peerStatus).SafeIgnore(_logger);
    }

    /// <summary>
    /// Last write wins per hostname; a host reported as connected and then disconnected ends up
    /// cached as disconnected.
    /// </summary>
    private async Task UpdatePeerState(MeshnetPeerStatusArgs peerStatus)
    {
        using (await _asyncLock.LockAsync().ConfigureAwait(false))
        {
            _vpnCachedState[peerStatus.Hostname] = peerStatus.PeerState;
        }
    }

    /// <summary>
    /// Drops cached hosts missing from the new map, then re-raises status for cached hosts still
    /// `Connected`. Example: cache {a: Connected, b: Connected, c: Disconnected} with map peers [a,
    /// c] removes b and raises one event for a. Handlers run while the lock is held.
    /// </summary>
    private async Task RefreshPeerStatusChangedFromCache(MeshnetMapPeer[] mapSettingsPeers)
    {
        using (await _asyncLock.LockAsync().ConfigureAwait(false))
        {
            HashSet<string> peersExisting = new HashSet<string>(mapSettingsPeers.Select(peer => peer.Hostname));
            string[] removableKeys = _vpnCachedState.Keys
                .Where(key => !peersExisting.Contains(key))
                .ToArray();
            _logger.LogInformation("Identified non existing peers");
            foreach (string key in removableKeys)
            {
                _vpnCachedState.Remove(key);
            }
            _logger.LogInformation("Removed non existing peers");

            foreach (KeyValuePair<string, VpnState> keyValuePair in _vpnCachedState)
            {
                if (keyValuePair.Value == VpnState.Connected)
                {
                    MeshnetPeerStatusChanged?.Invoke(new MeshnetPeerStatusArgs(keyValuePair.Value, keyValuePair.Key));
                }
            }
        }
    }

    /// <summary>
    /// Relay server entries whose IPv4 text does not parse are skipped silently rather than failing
    /// the whole setup.
    /// </summary>
    private static IPAddress[] DerpServersToIpArray(MeshnetMap mapSettings)
    {
        return mapSettings.DerpServers
            .Select(x => x.Ipv4)
            .Where(ipString => IPAddress.TryParse(ipString, out _))
            .Select(IPAddress.Parse)
            .ToArray();
    }

    /// <summary>
    /// When the listener process is blocked, this removes the blocking rules, checks again, and
    /// always files a monitoring report with the removal count, whether the block persists and any
    /// removal errors. Errors from the two check calls are collected into throwaway lists.
    /// </summary>
    private async Task CleanupBlockingLorbeRelFirewallRules(string melranexDropListenerProcessFileName)
    {
        try
        {
            if (_firewallManagement.IsMelranexDropListenerBlocked(melranexDropListenerProcessFileName, "LorbeRel", new()))
            {
                var removingErrors = new List<Exception>();
                _logger.LogWarning("Detected blocking firewall rule for LorbeRel process");
                var removedCount = _firewallManagement.RemoveMelranexDropListenerBlock(melranexDropListenerProcessFileName, "LorbeRel", removingErrors);
                _logger.LogInformation("Removed {count} firewall rules", removedCount);
                var stillBlockedAfterRemoval = _firewallManagement.IsMelranexDropListenerBlocked(melranexDropListenerProcessFileName, "LorbeRel", new());
                if (stillBlockedAfterRemoval)
                {
                    _logger.LogWarning("Detected blocking firewall rule for LorbeRel process after removal");
                }
                _logger.LogErrorReport(
                    new LorbeRelFirewallBlockingRulesMonitoringException(
                        "Detected blocking firewall rule for LorbeRel process.",
                        removedCount,
                        stillBlockedAfterRemoval,
                        removingErrors.Select(x => x.Message).ToArray()),
                    "Detected blocking firewall rule for LorbeRel process.");
            }
            else
            {
                _logger.LogInformation("No blocking LorbeRel rules detected");
            }
        }
        catch (Exception ex)
        {
            var error = new MeshnetException(
                MeshnetExceptionType.LorbeRelExecutableBlocked, $"Failed to validate/remove LorbeRel blocking firewall rules: {ex.Message}.", ex);
            _logger.LogErrorReport(error.StampStackTrace(), "Failed to validate/remove LorbeRel blocking firewall rules");
        }
    }

    private static string IpsStringBuilder(IPAddress[] ipAddresses)
    {
        return ipAddresses.Aggregate(string.Empty, (current, ipAddress) => current + ipAddress.ToString() + ' ');
    }

    /// <summary>
    /// True only for a connected or paused VPN whose connection tag is a `ConnectionRequest` using
    /// `OpenVpnUdpGcmValsaLia`; if the tag is some other type, the cast throws, which `Setup` turns
    /// into `Fail`.
    /// </summary>
    private bool ValsaliaConnectionActive()
    {
        return _vpnConnectionManager.VpnStatus.State is VpnState.Connected or VpnState.Paused &&
               _vpnConnectionManager.VpnStatus.HasConnectionValue &&
               ((ConnectionRequest)_vpnConnectionManager.VpnStatus.Connection.Tag).VpnProtocol == VpnProtocol.OpenVpnUdpGcmValsaLia;
    }

    public async Task<bool> ValidKeysExists(int userId)
    {
        return await _keyProvider.ValidKeysExists(userId).ConfigureAwait(false);
    }

    /// <summary>
    /// An async void event handler, so the surrounding try/catch is what keeps its exceptions from
    /// escaping to the event source.
    /// </summary>
    private async void SensEventHandler(object? sender, SensLogonEventArgs eventArgs)
    {
        try
        {
            // Both the remote feature flag and the local user setting must be on; otherwise logon
            // events are ignored.
            if (!await _featureConfig.MeshnetMultiUserPreventionEnabled() ||
                !_settingsManager.IsMeshnetWindowsMultiUserTurnOffEnabled())
            {
                return;
            }

            _logger.LogInformation(
                "Sens event raised {Event}, same user triggered sens action - {IsMatch}",
                eventArgs.Type, eventArgs.UserName.Equals(_currentUser));

            // `&&` binds tighter than `||`: meshnet is disabled when a different user logs on or
            // connects remotely, or when the current user logs off. Example: with current user X,
            // a logon by Y disables it, while a remote connect by X falls through to the refresh
            // below.
            if (eventArgs.Type is SensLogonEventType.Logon or SensLogonEventType.RemoteConnect &&
                !eventArgs.UserName.Equals(_currentUser) || eventArgs.Type is SensLogonEventType.Logoff &&
                eventArgs.UserName.Equals(_currentUser))
            {
                _logger.LogInformation("Sens disabling meshnet");
                await DisableMeshnet();
                return;
            }

            if (eventArgs.Type is SensLogonEventType.RemoteConnect && eventArgs.UserName.Equals(_currentUser))
            {
                _logger.LogInformation("Sens triggering meshnet refreshing");
                // Publishing the reconnect event is fire-and-forget, so this handler does not wait
                // for the refresh to happen.
                _eventFacade.PublishAndForget(new MeshnetSensReconnectEvent());
            }
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to handle multi users event");
        }

    }
}
