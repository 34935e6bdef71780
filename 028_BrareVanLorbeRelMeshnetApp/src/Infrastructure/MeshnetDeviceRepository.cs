/*
 * Keeps an in-memory snapshot of the meshnet peer devices and the local user, built from the API's
 * mesh map and patched locally after successful permission or rename calls. GetMeshMap is the only
 * method that fills the device array from API data; it carries routing and online state over from
 * the previous snapshot by matching IP, and pushes IP-to-public-key pairs to the peer key
 * repository. Permission and rename methods call the API first and change the cache only when that
 * call succeeds. The IP query methods read the last snapshot, so they return empty arrays until
 * GetMeshMap has succeeded and again after CleanCache.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.MelranexDrop.Common;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Meshnet.App.Models.Contracts;
using BrareVan.LorbeRel.Meshnet.App.Models.Contracts.Logged;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using LorbeRel.Shared;
using LorbeRel.Shared.JsonUtils;
using MeshnetDeviceType = BrareVan.LorbeRel.Meshnet.Contracts.Models.DeviceType;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal class MeshnetDeviceRepository : IMeshnetDeviceRepository
{
    private readonly IMeshnetApiClient _apiClient;
    private readonly IPersistentMeshnetKeysProvider _meshnetKeysProvider;
    private readonly IPeerKeyRepository _peerKeyProvider;
    private readonly IOptionsMonitor<MeshnetSettings> _meshnetSettings;
    private readonly ILogger<MeshnetDeviceRepository> _logger;
    private readonly IOptionsMonitor<MeshnetFeatureConfig> _meshnetFeatureConfig;
    /// <summary>
    /// Replaced with a new array in GetMeshMap, DeleteMachine and CleanCache, while the permission
    /// and rename updaters mutate the device objects inside it in place; starts empty.
    /// </summary>
    private MeshnetDevice[] _devicesCache;

    public MeshnetDeviceRepository(
        IMeshnetApiClient apiClient,
        IPersistentMeshnetKeysProvider meshnetKeysProvider,
        IPeerKeyRepository peerKeyProvider,
        ILogger<MeshnetDeviceRepository> logger,
        IOptionsMonitor<MeshnetSettings> meshnetSettings,
        IOptionsMonitor<MeshnetFeatureConfig> meshnetFeatureConfig)
    {
        _apiClient = apiClient;
        _meshnetKeysProvider = meshnetKeysProvider;
        _peerKeyProvider = peerKeyProvider;
        _meshnetSettings = meshnetSettings;
        _logger = logger;
        _meshnetFeatureConfig = meshnetFeatureConfig;
        _devicesCache = [];
        CurrentMeshnetUser = new MeshnetUser();
    }

    /// <summary>
    /// Set by GetMeshMap and RegisterMachine, reset by CleanCache, and its Nickname is mutated in
    /// place by RenameYourMachine.
    /// </summary>
    public MeshnetUser CurrentMeshnetUser { get; private set; }

    /// <summary>
    /// With fetchFromApi the map result is discarded, so a failed fetch silently returns the
    /// previous, unchanged snapshot.
    /// </summary>
    public async Task<MeshnetDevice[]> GetDevices(bool fetchFromApi = false)
    {
        if (fetchFromApi)
        {
            await GetMeshMap().ConfigureAwait(false);
        }

        return _devicesCache;
    }

    public async Task<int> GetDevicesCount(bool fetchFromApi = false)
    {
        var devices = await GetDevices(fetchFromApi).ConfigureAwait(false);
        return devices.Length;
    }

    /// <summary>
    /// On any failure it returns before touching the cache, the current user or the key repository,
    /// so callers keep the last good state.
    /// </summary>
    public async Task<Result<MeshnetMap>> GetMeshMap()
    {
        var meshMapResult = await _apiClient.GetPeers().ConfigureAwait(false);
        if (!meshMapResult.Success)
        {
            return meshMapResult;
        }

        var addresses = meshMapResult.Value.Addresses;
        // The local machine's first address becomes its identifier below, so a missing or empty
        // first address fails the whole refresh.
        if (addresses.IsNullOrEmpty() || string.IsNullOrEmpty(addresses[0]))
        {
            return Result.Fail<MeshnetMap>("GetMeshMap: no address for registered machine.");
        }

        // Clearing Nickname on the API peers themselves means the returned map and the log also
        // lack nicknames when renaming is disabled, not just the cached devices.
        var peerRenamingEnabled = _meshnetFeatureConfig.CurrentValue.IsMeshnetPeerRenamingEnabled;
        if (!peerRenamingEnabled)
        {
            foreach (var peer in meshMapResult.Value.Peers)
            {
                peer.Nickname = string.Empty;
            }
        }

        // The old snapshot is captured before replacement so per-device runtime flags (IsRouting,
        // IsOnline, IsRoutingTrafficTrough) survive a refresh, since the API map does not carry
        // them.
        var oldDevices = _devicesCache;
        var value = meshMapResult.Value;
        _devicesCache = [.. value.Peers.Select(meshnetMapPeer =>
        {
            var deviceIp = meshnetMapPeer.Addresses?.FirstOrDefault() ?? "";
            var oldDevice = oldDevices.FirstOrDefault(x => x.DeviceIp == deviceIp);
            return new MeshnetDevice(
                meshnetMapPeer.Hostname,
                peerRenamingEnabled ? meshnetMapPeer.Nickname : string.Empty,
                deviceIp,
                meshnetMapPeer.UserEmail,
                DeviceType(meshnetMapPeer.Os, meshnetMapPeer.DeviceType),
                meshnetMapPeer.AllowIncomingConnections,
                meshnetMapPeer.AllowOutgoingConnections,
                meshnetMapPeer.PeerAllowsTrafficRouting,
                meshnetMapPeer.AllowPeerTrafficRouting,
                meshnetMapPeer.TrafficRoutingSupported,
                meshnetMapPeer.PublicKey,
                meshnetMapPeer.Identifier,
                meshnetMapPeer.IsLocal,
                meshnetMapPeer.PeerAllowsLocalNetworkAccess,
                meshnetMapPeer.AllowPeerLocalNetworkAccess,
                meshnetMapPeer.PeerAllowsSendFiles,
                meshnetMapPeer.AllowPeerSendFiles,
                meshnetMapPeer.AlwaysAcceptFiles,
                oldDevice?.IsRouting,
                oldDevice?.IsOnline,
                oldDevice?.IsRoutingTrafficTrough);
        })];
        // Uses the same first-address rule as RegisterMachine, so the identifier agrees whichever
        // call set the user last.
        var identifier = addresses[0];
        CurrentMeshnetUser = new MeshnetUser(value.Hostname, identifier, peerRenamingEnabled ? value.Nickname : string.Empty);
        // Peers without an IP are left out of the mapping, and the local machine's own key is
        // added separately because it is not among value.Peers.
        var peersMapping = GetPeersMapping(value.Peers);
        _peerKeyProvider.UpdatePeers(peersMapping);
        _peerKeyProvider.UpdatePeer(identifier, value.PublicKey);

        LogMeshnetMap(value);
        return meshMapResult;
    }

    private void LogMeshnetMap(MeshnetMap meshnetMap)
    {
        var mapLog = MeshnetMapLogMapper.MapTo(meshnetMap);
        // A null log object or null JSON text both fall back to the placeholder, so logging never
        // throws on a malformed map.
        _logger.LogInformation("Meshnet map: {MeshnetMapLog}", mapLog?.ToJsonText() ?? "<invalid JSON>");
    }

    /// <summary>
    /// Produces (first address, public key) pairs and drops pairs whose address is null or empty,
    /// matching the "" fallback used for device IPs.
    /// </summary>
    private static (string, string)[] GetPeersMapping(MeshnetMapPeer[] valuePeers) =>
        [.. valuePeers
            .Select(peer => (peer.Addresses?.FirstOrDefault() ?? "", peer.PublicKey))
            .Where(device => !string.IsNullOrEmpty(device.Item1))];

    /// <summary>
    /// Local devices go through the local-machine delete endpoint; on success the device is removed
    /// from the cache by case-insensitive identifier match, unlike FindPeerByIdentifier, which
    /// compares exactly.
    /// </summary>
    public async Task<Result> DeleteMachine(MeshnetDevice meshnetDevice)
    {
        var deleteResult = meshnetDevice.IsLocal
            ? await _apiClient.DeleteLocalMachine(meshnetDevice.Identifier).ConfigureAwait(false)
            : await _apiClient.DeleteMachine(meshnetDevice.Identifier).ConfigureAwait(false);
        if (deleteResult.Success)
        {
            _devicesCache = [.. _devicesCache.Where(x => !x.Identifier.Equals(meshnetDevice.Identifier, StringComparison.InvariantCultureIgnoreCase))];
        }

        return deleteResult;
    }

    /// <summary>
    /// Sets only the current user; the device cache and key repository stay as they were until the
    /// next GetMeshMap.
    /// </summary>
    public async Task<Result<MeshnetMachineInfo>> RegisterMachine()
    {
        var registerMachineResult = await _apiClient.RegisterMachine().ConfigureAwait(false);
        if (!registerMachineResult.Success)
        {
            return registerMachineResult;
        }

        // Same address rule as GetMeshMap: no first address means failure and CurrentMeshnetUser
        // is left unchanged.
        if (registerMachineResult.Value.IpAddresses.IsNullOrEmpty() || string.IsNullOrEmpty(registerMachineResult.Value.IpAddresses[0]))
        {
            return Result.Fail<MeshnetMachineInfo>("RegisterMachine: no address for registered machine.");
        }

        var hostName = registerMachineResult.Value.HostName;
        var ipAddress = registerMachineResult.Value.IpAddresses[0];
        var nickname = registerMachineResult.Value.Nickname;
        CurrentMeshnetUser = new MeshnetUser(hostName, ipAddress, nickname);
        return registerMachineResult;
    }

    public async Task<MeshnetReturnStatusWithError> InviteDevice(
        string email,
        bool allowIncomingConnection,
        bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles)
    {
        var result = await _apiClient
            .InviteDevice(new MeshnetInviteDeviceInfo(email, allowIncomingConnection, allowTrafficRouting, allowPeerLocalNetworkAccess, allowPeerSendFiles))
            .ConfigureAwait(false);
        // Failures keep both the API error text and its error code for the caller.
        return result.Success
            ? MeshnetReturnStatusWithError.Success()
            : new MeshnetReturnStatusWithError(result.Error, MeshnetReturnStatus.Failure, result.ErrorCode);
    }

    public async Task<MeshnetReturnStatusWithError> AcceptInvite(
        string inviteToken,
        bool allowIncomingConnection,
        bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles)
    {
        var inviteInfo = new MeshnetAcceptInviteInfo(allowIncomingConnection, allowTrafficRouting, allowPeerLocalNetworkAccess, allowPeerSendFiles);
        var result = await _apiClient.AcceptInvite(inviteToken, inviteInfo).ConfigureAwait(false);
        return result.Success
            ? MeshnetReturnStatusWithError.Success()
            : new MeshnetReturnStatusWithError(result.Error, MeshnetReturnStatus.Failure, result.ErrorCode);
    }

    /// <summary>
    /// Unlike the other invite calls, failure here drops the error detail and returns only the bare
    /// status.
    /// </summary>
    public async Task<MeshnetReturnStatus> CancelInvite(string inviteToken)
    {
        var result = await _apiClient
            .CancelInvite(inviteToken)
            .ConfigureAwait(false);
        return result.Success
            ? MeshnetReturnStatus.Success
            : MeshnetReturnStatus.Failure;
    }

    public async Task<MeshnetReturnStatusWithError> RejectInvite(string inviteToken)
    {
        var rejectInviteResult = await _apiClient
            .RejectInvite(inviteToken).ConfigureAwait(false);
        return rejectInviteResult.Success
            ? MeshnetReturnStatusWithError.Success()
            : new MeshnetReturnStatusWithError(rejectInviteResult.Error, MeshnetReturnStatus.Failure, rejectInviteResult.ErrorCode);
    }

    /// <summary>
    /// Only devices in the cache whose type is listed in PlatformsToTriggerFileTransferNotification
    /// are notified. If the IP is unknown or the device's platform is not listed, no API call is
    /// made and Success is returned, so Success does not mean a notification was sent.
    /// </summary>
    public async Task<MeshnetReturnStatus> SendFileTransferNotification(string deviceIp, string fileNameTitle, int fileCount)
    {
        var types = _meshnetSettings.CurrentValue.PlatformsToTriggerFileTransferNotification;
        var device = _devicesCache.FirstOrDefault(d => types.Contains(d.DeviceType) && d.DeviceIp == deviceIp);
        if (device is null)
        {
            return MeshnetReturnStatus.Success;
        }

        var result = await _apiClient
            .SendFileTransferNotification(new MeshnetFileTransferInfo(device.Identifier, fileNameTitle, fileCount))
            .ConfigureAwait(false);
        return result.Success
            ? MeshnetReturnStatus.Success
            : MeshnetReturnStatus.Failure;
    }

    /// <summary>
    /// If the peer is not in the cache (for example before the first GetMeshMap), the API change
    /// still succeeds but nothing is updated locally until the next refresh.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionIncomingConnection(string peerIdentifier, bool allowIncomingConnection)
    {
        var result = await _apiClient
            .PermissionIncomingConnection(peerIdentifier, allowIncomingConnection)
            .ConfigureAwait(false);
        if (!result.Success)
        {
            return MeshnetReturnStatus.Failure;
        }

        UpdateAllowIncomingConnectionInDeviceCache(peerIdentifier, allowIncomingConnection);
        return MeshnetReturnStatus.Success;
    }

    /// <summary>
    /// Same API-then-cache pattern as PermissionIncomingConnection, writing
    /// AllowPeerTrafficRouting, which AllowedPeersTrafficRouting reads.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionTrafficRouting(string peerIdentifier, bool allowTrafficRouting)
    {
        var result = await _apiClient
            .PermissionTrafficRouting(peerIdentifier, allowTrafficRouting)
            .ConfigureAwait(false);
        if (!result.Success)
        {
            return MeshnetReturnStatus.Failure;
        }

        UpdateAllowTrafficRoutingInDeviceCache(peerIdentifier, allowTrafficRouting);
        return MeshnetReturnStatus.Success;
    }

    /// <summary>
    /// Same pattern, writing AllowPeerLocalNetworkAccess, which AllowedPeersLocalNetworkAccess
    /// reads.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionLocalNetworkAccess(string peerIdentifier, bool allowLocalNetworkAccess)
    {
        var result = await _apiClient.PermissionLocalNetworkAccess(peerIdentifier, allowLocalNetworkAccess)
            .ConfigureAwait(false);
        if (!result.Success)
        {
            return MeshnetReturnStatus.Failure;
        }

        UpdateLocalNetworkAccessInDeviceCache(peerIdentifier, allowLocalNetworkAccess);
        return MeshnetReturnStatus.Success;
    }

    /// <summary>
    /// Same pattern, writing AllowPeerSendFiles, which PeersAllowingReceivingFiles reads.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionPeerSendFiles(string peerIdentifier, bool allowReceivingFiles)
    {
        var result = await _apiClient
            .PermissionPeerSendFiles(peerIdentifier, allowReceivingFiles)
            .ConfigureAwait(false);
        if (!result.Success)
        {
            return MeshnetReturnStatus.Failure;
        }

        UpdateFileShareAccessInDeviceCache(peerIdentifier, allowReceivingFiles);
        return MeshnetReturnStatus.Success;
    }

    /// <summary>
    /// A failed request yields an empty array, indistinguishable from having no invites.
    /// </summary>
    public async Task<MeshnetInvitation[]> GetSentInvites()
    {
        var invites = await _apiClient
            .GetSentInvites()
            .ConfigureAwait(false);
        return GetMeshnetInvitationsFromResult(invites);
    }

    public async Task<MeshnetInvitation[]> GetReceivedInvites()
    {
        var invites = await _apiClient
            .GetReceivedInvites()
            .ConfigureAwait(false);
        return GetMeshnetInvitationsFromResult(invites);
    }

    /// <summary>
    /// Also clears the keys provider's LocalIdentifier, which DisableMeshnetFeature reads, so
    /// calling this first would make that delete use an empty identifier.
    /// </summary>
    public void CleanCache()
    {
        _devicesCache = [];
        CurrentMeshnetUser = new MeshnetUser();
        _meshnetKeysProvider.LocalIdentifier = string.Empty;
    }

    /// <summary>
    /// HasValidIp filters first because IPAddress.Parse throws on text that is not an address, such
    /// as the "" given to peers without addresses.
    /// </summary>
    public IPAddress[] PeersAllowingIncomingConnections() =>
        [.. _devicesCache
            .Where(device => device.HasValidIp() && device.AllowIncomingConnections)
            .Select(device => IPAddress.Parse(device.DeviceIp))];

    public IPAddress[] PeersAllowingReceivingFiles() =>
        [.. _devicesCache
            .Where(device => device.HasValidIp() && device.AllowPeerSendFiles)
            .Select(device => IPAddress.Parse(device.DeviceIp))];

    public IPAddress[] AllowedPeersTrafficRouting() =>
        [.. _devicesCache
            .Where(device => device.HasValidIp() && device.AllowPeerTrafficRouting)
            .Select(device => IPAddress.Parse(device.DeviceIp))];

    public IPAddress[] AllowedPeersLocalNetworkAccess() =>
        [.. _devicesCache
            .Where(device => device.HasValidIp() && device.AllowPeerLocalNetworkAccess)
            .Select(device => IPAddress.Parse(device.DeviceIp))];

    /// <summary>
    /// Exact string comparison; if several devices share an IP (including ""), the first in API
    /// order wins.
    /// </summary>
    public MeshnetDevice? GetDeviceByIp(string deviceIp) =>
        _devicesCache.FirstOrDefault(device => device.DeviceIp == deviceIp);

    public MeshnetDevice? GetDeviceByMagicDNS(string magicDns) =>
        _devicesCache.FirstOrDefault(device => device.MagicDns == magicDns);

    private void UpdateAllowIncomingConnectionInDeviceCache(string peerIdentifier, bool allowIncomingConnection)
    {
        var peerDevice = FindPeerByIdentifier(peerIdentifier);
        if (peerDevice is not null)
        {
            peerDevice.AllowIncomingConnections = allowIncomingConnection;
        }
    }

    private void UpdateAllowTrafficRoutingInDeviceCache(string peerIdentifier, bool allowPeerTrafficRouting)
    {
        var peerDevice = FindPeerByIdentifier(peerIdentifier);
        if (peerDevice is not null)
        {
            peerDevice.AllowPeerTrafficRouting = allowPeerTrafficRouting;
        }
    }

    private void UpdateLocalNetworkAccessInDeviceCache(string peerIdentifier, bool allowPeerLocalNetwork)
    {
        var peerDevice = FindPeerByIdentifier(peerIdentifier);
        if (peerDevice is not null)
        {
            peerDevice.AllowPeerLocalNetworkAccess = allowPeerLocalNetwork;
        }
    }

    private void UpdateFileShareAccessInDeviceCache(string peerIdentifier, bool allowPeerFileShare)
    {
        var peerDevice = FindPeerByIdentifier(peerIdentifier);
        if (peerDevice is not null)
        {
            peerDevice.AllowPeerSendFiles = allowPeerFileShare;
        }
    }

    /// <summary>
    /// Uses the default ordinal, case-sensitive comparison, so the identifier must match the API's
    /// casing exactly.
    /// </summary>
    private MeshnetDevice? FindPeerByIdentifier(string peerIdentifier) =>
        _devicesCache.FirstOrDefault(device => device.Identifier.Equals(peerIdentifier));

    /// <summary>
    /// Matches os case-insensitively against five names. An unknown os leaves FirstOrDefault with a
    /// default tuple, so the result is the enum's default value. Only Android is refined by
    /// deviceType: ("android", "TV") gives AndroidTv, ("Android", "") gives Android.
    /// </summary>
    private static DeviceType DeviceType(string os, string deviceType = "")
    {
        var (_, result) = new (string, DeviceType)[]
        {
            ("android", MeshnetDeviceType.Android),
            ("ios", MeshnetDeviceType.Ios),
            ("macos", MeshnetDeviceType.MacOs),
            ("linux", MeshnetDeviceType.Linux),
            ("windows", MeshnetDeviceType.Windows),
        }.FirstOrDefault(it => it.Item1.EqualsIgnoringCase(os));

        if (result == MeshnetDeviceType.Android && deviceType.EqualsIgnoringCase("tv"))
        {
            return MeshnetDeviceType.AndroidTv;
        }

        return result;
    }

    /// <summary>
    /// A failed request becomes an empty array; DeviceType is called without a device type here, so
    /// invitations are never typed as AndroidTv.
    /// </summary>
    private static MeshnetInvitation[] GetMeshnetInvitationsFromResult(in Result<MeshnetInvitationMap[]> result) =>
        result.Success
        ? [.. result.Value.Select(invitation => new MeshnetInvitation(
            invitation.Email,
            invitation.Token,
            invitation.ExpiresAt,
            DeviceType(invitation.Os)))]
        : Array.Empty<MeshnetInvitation>();

    /// <summary>
    /// Same API-then-cache pattern as the other permission methods, writing AlwaysAcceptFiles.
    /// </summary>
    public async Task<MeshnetReturnStatus> PermissionAlwaysAcceptFiles(string peerIdentifier, bool autoAccept)
    {
        var result = await _apiClient
            .PermissionAlwaysAcceptFiles(peerIdentifier, autoAccept)
            .ConfigureAwait(false);
        if (!result.Success)
        {
            return MeshnetReturnStatus.Failure;
        }

        UpdateAlwaysAcceptFilesInDeviceCache(peerIdentifier, autoAccept);
        return MeshnetReturnStatus.Success;
    }

    private void UpdateAlwaysAcceptFilesInDeviceCache(string peerIdentifier, bool alwaysAcceptFiles)
    {
        var peerDevice = FindPeerByIdentifier(peerIdentifier);
        if (peerDevice is not null)
        {
            peerDevice.AlwaysAcceptFiles = alwaysAcceptFiles;
        }
    }

    /// <summary>
    /// The cache nickname is updated even when peer renaming is disabled; the next GetMeshMap would
    /// then blank it again.
    /// </summary>
    public async Task<MeshnetReturnStatusWithError> RenamePeerMachine(string peerIdentifier, string nickname)
    {
        var renamePeerMachineResult = await _apiClient.RenamePeerMachine(peerIdentifier, nickname)
            .ConfigureAwait(false);
        if (!renamePeerMachineResult.Success)
        {
            return new MeshnetReturnStatusWithError(renamePeerMachineResult.Error, MeshnetReturnStatus.Failure, renamePeerMachineResult.ErrorCode);
        }

        UpdatePeerDeviceNicknameInDeviceCache(peerIdentifier, nickname);
        return MeshnetReturnStatusWithError.Success();
    }

    private void UpdatePeerDeviceNicknameInDeviceCache(string peerIdentifier, string nickname)
    {
        var peerDevice = FindPeerByIdentifier(peerIdentifier);
        if (peerDevice is not null)
        {
            peerDevice.Nickname = nickname;
        }
    }

    /// <summary>
    /// Mutates the existing user object, so anyone holding the reference sees the new nickname;
    /// after CleanCache a fresh empty user is there instead.
    /// </summary>
    public async Task<MeshnetReturnStatusWithError> RenameYourMachine(string nickname)
    {
        var renameResult = await _apiClient.RenameYourMachine(nickname)
            .ConfigureAwait(false);
        if (!renameResult.Success)
        {
            return new MeshnetReturnStatusWithError(renameResult.Error, MeshnetReturnStatus.Failure, renameResult.ErrorCode);
        }

        CurrentMeshnetUser.Nickname = nickname;
        return MeshnetReturnStatusWithError.Success();
    }

    /// <summary>
    /// Takes the identifier from the keys provider rather than CurrentMeshnetUser, and leaves the
    /// device cache and user untouched.
    /// </summary>
    public async Task<Result> DisableMeshnetFeature() =>
        await _apiClient.DeleteLocalMachine(_meshnetKeysProvider.LocalIdentifier).ConfigureAwait(false);
}
