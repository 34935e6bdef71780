/*
 * Forwards meshnet commands to a meshnet service client, filling in the current user, this
 * device's meshnet IP, the repository's peer permission lists and DNS host addresses. Setting up
 * the mesh runs in sequence. First the service gets the map, then routing permissions are pushed
 * again, and then an active VPN connection is dropped if its exit-node peer in the map does not
 * allow traffic routing. Starting NAT also pushes routing permissions again when it succeeds.
 * Refreshing the private key decrypts a key fetched from the service and swaps it into the peer
 * key repository, disposing the old one.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Crypto;
using BrareVan.MelranexDrop.Common;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Vpn;
using MeshnetStatus = BrareVan.LorbeRel.Meshnet.Contracts.Models.MeshnetReturnStatus;
using BrareVan.SecureData;
using Microsoft.Extensions.Logging.Abstractions;
using BrareVan.Infrastructure.Logging.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal class MeshnetManager : IMeshnetManager
{
    private readonly IMeshnetServiceClient _serviceClient;
    private readonly IMeshnetDnsHosts _meshnetDnsHosts;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly ICurrentUser _currentUser;
    /// <summary>
    /// Holds the machine private key that RefreshPrivateKey disposes and replaces.
    /// </summary>
    private readonly IPeerKeyRepository _peerKeyProvider;
    private readonly ILogger<MeshnetManager> _logger;

    public MeshnetManager(
        IMeshnetServiceClient serviceClient,
        IMeshnetDnsHosts meshnetDnsHosts,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        ICurrentUser currentUser,
        IPeerKeyRepository peerKeyProvider,
        IVpnConnectionService vpnConnectionService,
        ILogger<MeshnetManager> logger)
    {
        _serviceClient = serviceClient;
        _meshnetDnsHosts = meshnetDnsHosts;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _vpnConnectionService = vpnConnectionService;
        _currentUser = currentUser;
        _peerKeyProvider = peerKeyProvider;
        _logger = logger;
    }

    /// <summary>
    /// Sends the current user's id and this device's meshnet IP from the repository; exceptions
    /// from the service call are not caught here.
    /// </summary>
    public async Task<MeshnetStatus> Enable(bool needToDelayStartup)
    {
        var result = await _serviceClient.Enable(
            _currentUser.User.Id,
            _meshnetDeviceRepository.CurrentMeshnetUser.IpAddress,
            needToDelayStartup,
            // DOMAIN\user, as the logon events name the user; off Windows from the environment.
            OperatingSystem.IsWindows() ? WindowsIdentity.GetCurrent().Name : $"{Environment.UserDomainName}\\{Environment.UserName}").ConfigureAwait(false);
        return result;
    }

    /// <summary>
    /// Returns true once the repository key is replaced, either by the decrypted key or an empty
    /// one. Returns false after logging if any step throws. A throw before the dispose leaves the
    /// existing key untouched.
    /// </summary>
    public async Task<bool> RefreshPrivateKey()
    {
        try
        {
            var userId = _currentUser.User.Id;
            var privateKey = await _serviceClient.GetPrivateKey(userId)
                .ConfigureAwait(false);

            if (privateKey.Length > 0)
            {
                // decrypt temporary key received from service
                var protectionKey = userId.ToString("x");
                var value = XorEncryptor.Decrypt(privateKey, protectionKey);
                // Each decrypted byte becomes one char so the result can be Base64-decoded as a
                // char array; the decoded bytes become the new key.
                var timestampedKey = value.Select(static x => (char)x).ToArray();

                var newKey = SecureValue.CreateAndDisposeSource(Convert.FromBase64CharArray(timestampedKey, 0, timestampedKey.Length));
                // Disposing before reassigning releases the previous secret, which would otherwise
                // stay undisposed once the reference is overwritten.
                _peerKeyProvider.MachinePrivateKey.Dispose();
                _peerKeyProvider.MachinePrivateKey = newKey;
            }
            else
            {
                // An empty key from the service clears the machine key to an empty secure value
                // instead of keeping the old one.
                _peerKeyProvider.MachinePrivateKey.Dispose();
                _peerKeyProvider.MachinePrivateKey = SecureValue.Create([]);
            }

            return true;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
            return false;
        }
    }

    public async Task<MeshnetStatus> SetupMesh(MeshnetMap meshMap)
    {
        // The status of this call is what the method returns; the results of the two follow-up
        // steps are not checked, though their exceptions propagate.
        var status = await _serviceClient.SetupMesh(
            meshMap,
            (await _meshnetDnsHosts.Addresses(false)).ToArray()).ConfigureAwait(false);

        _logger.LogInformation("Reapplying routing permissions");
        await ReapplyRoutingPermissions();
        _logger.LogInformation("Check if disconnect needed because of block");
        await DisconnectIfPeerBlocksTrafficRouting(meshMap);
        _logger.LogInformation("Meshnet manager setup finished");
        return status;
    }

    public async Task<MeshnetStatus> DisableMesh()
    {
        return await _serviceClient.DisableMeshnet().ConfigureAwait(false);
    }

    public async Task<MeshnetStatus> StartNat()
    {
        var result = await _serviceClient.StartNat().ConfigureAwait(false);
        // Routing permissions are pushed only on success; their status is discarded and the NAT
        // result is returned.
        if (result == MeshnetStatus.Success)
        {
            // settings of routing are shared for both Nat and Stun
            await ReapplyRoutingPermissions();
        }

        return result;
    }

    /// <summary>
    /// Any exception from the service is logged without details and reported as Off, so callers
    /// never see a failure from this method.
    /// </summary>
    public async Task<MeshnetState> GetMeshnetState(string triggerBy)
    {
        try
        {
            var result = await _serviceClient.GetState().ConfigureAwait(false);
            _logger.LogInformation("GetMeshnetState was triggered by {TriggerBy} and got MeshnetState {Result}", triggerBy, result);
            return result;
        }
        catch
        {
            _logger.LogError("Error while getting Meshnet state");
            return MeshnetState.Off;
        }
    }

    public async Task<MeshnetStatus> ReapplyPeersPermissions()
    {
        // Addresses are sent as strings: the first array lists peers allowing incoming
        // connections, the second peers allowing receiving files.
        var result = await _serviceClient.ReapplyPeersPermissions(
            _meshnetDeviceRepository.PeersAllowingIncomingConnections()
                .Select(ip => ip.ToString())
                .ToArray(),
            _meshnetDeviceRepository.PeersAllowingReceivingFiles()
                .Select(ip => ip.ToString())
                .ToArray()
        ).ConfigureAwait(false);

        return result;
    }

    public async Task<MeshnetStatus> ReapplyRoutingPermissions()
    {
        // The first array holds the repository's traffic-routing peers and the second its
        // local-network-access peers, both as strings.
        var result = await _serviceClient.ReapplyRoutingPermissions(
            _meshnetDeviceRepository.AllowedPeersTrafficRouting()
                .Select(ip => ip.ToString())
                .ToArray(),
            _meshnetDeviceRepository.AllowedPeersLocalNetworkAccess()
                .Select(ip => ip.ToString())
                .ToArray()
        ).ConfigureAwait(false);

        return result;
    }

    public async Task<MeshnetStatus> AllowMelranexDropListenerPermissions()
    {
        return await _serviceClient.AllowMelranexDropListenerPermissions().ConfigureAwait(false);
    }

    public async Task CleanupKeys()
    {
        await _serviceClient.CleanupKeys().ConfigureAwait(false);
    }

    public async Task<string[]> GetWindowsLoggedInUsers()
    {
        return await _serviceClient.GetWindowsLoggedInUsers().ConfigureAwait(false);
    }

    /// <summary>
    /// Does nothing unless the VPN is connected through a server flagged as an exit node. In that
    /// case the VPN is disconnected when a peer's first address equals that server's IP and the
    /// peer does not allow traffic routing.
    /// </summary>
    private async Task DisconnectIfPeerBlocksTrafficRouting(MeshnetMap meshMap)
    {
        var vpnStatus = await _vpnConnectionService.Status(false);

        if (vpnStatus is not
            {
                State: VpnState.Connected,
                 Description.ServerConnectRelatedInfo.IsExitNode: true
            })
        {
            return;
        }

        // Only the first address of each peer is compared with the server IP.
        if (meshMap.Peers.Any(peer => peer.Addresses.FirstOrDefault() == vpnStatus.Description.ServerConnectRelatedInfo.Ip
            && !peer.PeerAllowsTrafficRouting))
        {
            await _vpnConnectionService.Disconnect();
        }
    }
}
