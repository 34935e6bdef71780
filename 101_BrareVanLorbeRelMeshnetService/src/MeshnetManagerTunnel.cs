/*
 * Exposes the meshnet manager service over pipe IPC and sends its events back through a callback
 * pipe. Most calls forward straight to IMeshnetManagerService. The constructor hooks the routing
 * manager's client connect and disconnect delegates and the service's peer-status delegate, each
 * wrapped in SafeIgnore with the logger. The MeshnetStateEvent and MeshnetSensReconnectEvent
 * handlers push in-process events onto the same callback caller.
 */
using System.Runtime.Versioning;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using MeshnetStateEvent = BrareVan.LorbeRel.LegacyConnection.Contracts.Events.MeshnetStateEvent;
using LorbeRel.Core.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.ServiceProxy.Meshnet;
using System.Net;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class MeshnetManagerTunnel : IServe<IMeshnetManagerTunnelGrpc>, IMeshnetManagerTunnelGrpc, IEventHandler<MeshnetStateEvent>, IEventHandler<MeshnetSensReconnectEvent>
{
    private readonly IMeshnetManagerService _meshnetManagerService;
    private readonly IMeshnetLeakGuardService _meshnetLeakGuardService;
    private readonly IPipeCaller<IMeshnetEventsCallbackGrpc> _client;
    private readonly ILogger<MeshnetManagerTunnel> _logger;

    public MeshnetManagerTunnel(IMeshnetManagerService meshnetManagerService,
        IDraviRelRoutingManager draviRelRoutingManager,
        IMeshnetLeakGuardService meshnetLeakGuardService,
        IPipeDiscovery pipeDiscovery, ILogger<MeshnetManagerTunnel> logger)
    {
        _meshnetManagerService = meshnetManagerService;
        _meshnetLeakGuardService = meshnetLeakGuardService;
        // One callback caller is resolved at construction and shared by every event path in this
        // class.
        _client = pipeDiscovery.GetCaller<IMeshnetEventsCallbackGrpc>();
        _logger = logger;

        // These are plain assignments, not subscriptions. They replace any delegates set earlier
        // on the routing manager or service, so only the most recently constructed tunnel receives
        // these events.
        draviRelRoutingManager.ClientConnected = o => ClientConnected(o).SafeIgnore(_logger);
        draviRelRoutingManager.ClientDisconnected = o => ClientDisconnected(o).SafeIgnore(_logger);

        _meshnetManagerService.MeshnetPeerStatusChanged =
            peer => PeerStatusChanged(peer).SafeIgnore(_logger);
    }

    /// <summary>
    /// The leak guard is enabled synchronously, and awaiting a completed task adds no delay.
    /// Because the method is async, an exception from the leak guard surfaces in the returned task.
    /// </summary>
    public async Task EnableMeshnetLeakGuard()
    {
        _meshnetLeakGuardService.EnableMeshnetLeakGuard();
        await Task.CompletedTask;
    }

    /// <summary>
    /// MeshnetManagerTunnelDeinitializer also calls this during shutdown, after DisableMeshnet.
    /// </summary>
    public Task DisableAppliedRules()
        => _meshnetManagerService.DisableAppliedRules();

    public Task<byte[]> GetPrivateKey(int activeUserId)
        => _meshnetManagerService.GetPrivateKey(activeUserId);

    /// <summary>
    /// This method is expected to throw an exception if something goes wrong. If this method throws an exception then
    /// the error will be returned back via IPC communication to the caller and it will re-throw this exception as if
    /// it was thrown locally.
    /// </summary>
    /// <param name="activeUserId"></param>
    /// <param name="meshnetDeviceIP"></param>
    /// <param name="needToDelayStartup"></param>
    /// <param name="currentWindowsUsers"></param>
    /// <returns>Meshnet service status</returns>
    public async Task<MeshnetReturnStatus> EnableMeshnet(int activeUserId, string meshnetDeviceIP, bool needToDelayStartup, string currentWindowsUsers)
        => await _meshnetManagerService.EnableMeshnet(activeUserId, meshnetDeviceIP, needToDelayStartup, currentWindowsUsers);

    public Task<MeshnetReturnStatus> StartNat()
        => _meshnetManagerService.StartNat();

    public Task<MeshnetReturnStatus> DisableMeshnet()
        => _meshnetManagerService.DisableMeshnet();

    public Task<string> GetMachineUUID(MeshnetMachineUuidVersion version)
        => _meshnetManagerService.GetMachineUUID(version);

    public Task<byte[]> GetMachineSecretKey()
        => _meshnetManagerService.GetMachineSecretKey();

    public Task<string> GetSavedUniqueMachineIdentifier()
        => _meshnetManagerService.GetSavedUniqueMachineIdentifier();

    public Task SaveMachineUuid(MeshnetMachineUuidVersion version)
        => _meshnetManagerService.SaveMachineUuid(version);

    public Task<MeshnetState> GetMeshnetState()
        => _meshnetManagerService.GetMeshnetState();

    public Task<string> GetPublicKey(int activeUserId)
        => _meshnetManagerService.GetPublicKey(activeUserId);

    public Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles)
        => _meshnetManagerService.ReapplyPeersPermissions(allowIncomingConnections, allowReceivingFiles);

    public Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessStrings)
        => _meshnetManagerService.ReapplyRoutingPermissions(whiteList, localNetworkAccessStrings);

    public async Task<MeshnetReturnStatus> AllowMelranexDropListenerPermissions()
        => await _meshnetManagerService.AllowMelranexDropListenerPermissions();

    /// <summary>
    /// This method is expected to throw an exception if something goes wrong. If this method throws an exception then
    /// the error will be returned back via IPC communication to the caller and it will re-throw this exception as if
    /// it was thrown locally.
    /// </summary>
    /// <param name="mapSettings"></param>
    /// <param name="dnsAddresses"></param>
    /// <returns>Meshnet service status</returns>
    public Task<MeshnetReturnStatus> Setup(MeshnetMap mapSettings, string[] dnsAddresses)
        => _meshnetManagerService.Setup(mapSettings, dnsAddresses);

    public Task<bool> ValidKeysExists(int userId)
        => _meshnetManagerService.ValidKeysExists(userId);

    public Task CleanupKeys()
        => _meshnetManagerService.CleanupKeys();

    /// <summary>
    /// Sends the address as text through InvokeFirst. CancellationToken.None is used because these
    /// calls come from routing-manager callbacks that carry no token.
    /// </summary>
    private async Task ClientConnected(IPAddress clientIPAddress)
    {
        await _client.InvokeFirst((client) => client.OnClientConnectedGrpc(clientIPAddress.ToString()), CancellationToken.None);
    }

    private async Task ClientDisconnected(IPAddress clientIPAddress)
    {
        await _client.InvokeFirst((client) => client.OnClientDisconnectedGrpc(clientIPAddress.ToString()), CancellationToken.None);
    }

    /// <summary>
    /// The peer state is converted by a MeshnetMapper.Map overload and then sent with the hostname.
    /// </summary>
    private async Task PeerStatusChanged(MeshnetPeerStatusArgs peerStatus)
    {
        await _client.InvokeFirst(
            client => client.PeerStatusChangedGrpc(
                new MeshnetPeerStatusChanged(MeshnetMapper.Map(peerStatus.PeerState), peerStatus.Hostname)),
            CancellationToken.None);
    }

    /// <summary>
    /// MeshnetMapper turns Disabled into Off and Enabled into On and matches other states by name.
    /// The result is sent with the event's cancellation token, and ConfigureAwait(false) lets the
    /// continuation run on any thread.
    /// </summary>
    public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        await _client.InvokeFirst(
                client => client.MeshnetStatusChangedGrpc(MeshnetMapper.Map(notification.State)),
                cancellationToken)
            .ConfigureAwait(false);
    }

    public Task<string> GenerateKeys(int userId)
        => _meshnetManagerService.GenerateKeys(userId);

    public Task<string[]> GetWindowsLoggedInUsers()
        => _meshnetManagerService.GetWindowsLoggedInUsers();

    /// <summary>
    /// The reconnect event object is sent as it is, unlike the state event, which is mapped first.
    /// </summary>
    public async Task Handle(MeshnetSensReconnectEvent notification, CancellationToken cancellationToken)
    {
        await _client.InvokeFirst(
                client => client.MeshnetSensReconnectGrpc(notification),
                cancellationToken)
            .ConfigureAwait(false);
    }
}
