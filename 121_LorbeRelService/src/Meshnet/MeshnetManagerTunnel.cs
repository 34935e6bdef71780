/*
 * Serves the meshnet management interface over pipes. Almost every call is passed straight to
 * IMeshnetManagerService, and results go back unchanged. Going the other way, it pushes events to
 * the client's callback interface through the pipe caller it gets from discovery: NAT client
 * connect and disconnect from the routing manager, peer status from the meshnet service, and
 * meshnet state and reconnect notifications from the event bus. Library enums are converted with
 * MeshnetMapper before they are sent. A separate shutdown hook disables meshnet and then the
 * applied rules.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.ServiceProxy.Meshnet;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet
{
    public class MeshnetManagerTunnel : IServe<IMeshnetManagerTunnelGrpc>,
        IMeshnetManagerTunnelGrpc,
        IEventHandler<MeshnetStateEvent>,
        IEventHandler<MeshnetSensReconnectEvent>
    {
        private readonly IMeshnetManagerService _meshnetManagerService;
        private readonly IMeshnetLeakGuardService _meshnetLeakGuardService;
        private readonly IPipeCaller<IMeshnetEventsCallbackGrpc> _client;

        /// <summary>
        /// The routing manager and meshnet service are used only for wiring here. Assigning their
        /// callback properties replaces any handler set earlier, so this instance becomes their
        /// only listener.
        /// </summary>
        public MeshnetManagerTunnel(IMeshnetManagerService meshnetManagerService, IDraviRelRoutingManager draviRelRoutingManager, IMeshnetLeakGuardService meshnetLeakGuardService, IPipeDiscovery pipeDiscovery)
        {
            _meshnetManagerService = meshnetManagerService;
            _meshnetLeakGuardService = meshnetLeakGuardService;
            _client = pipeDiscovery.GetCaller<IMeshnetEventsCallbackGrpc>();

            // The lambdas return a Task, but the Action delegates discard it. The NAT and meshnet
            // callbacks do not wait for the pipe call to finish, and errors from it do not reach
            // them.
            draviRelRoutingManager.ClientConnected = (o) => ClientConnected(o);
            draviRelRoutingManager.ClientDisconnected = (o) => ClientDisconnected(o);
            _meshnetManagerService.MeshnetPeerStatusChanged = (peer) => PeerStatusChanged(peer);
        }

        /// <summary>
        /// The leak guard call is synchronous, and the awaited completed task only fills the async
        /// signature.
        /// </summary>
        public async Task EnableMeshnetLeakGuard()
        {
            _meshnetLeakGuardService.EnableMeshnetLeakGuard();
            await Task.CompletedTask;
        }

        public Task DisableAppliedRules()
        {
            return _meshnetManagerService.DisableAppliedRules();
        }

        public Task<byte[]> GetPrivateKey(int activeUserId)
        {
            return _meshnetManagerService.GetPrivateKey(activeUserId);
        }

        public async Task<Core.Meshnet.MeshnetReturnStatus> EnableMeshnet(int activeUserId, string meshnetDeviceIP, bool needToDelayStartup, string currentWindowsUsers)
        {
            return await _meshnetManagerService.EnableMeshnet(activeUserId, meshnetDeviceIP, needToDelayStartup, currentWindowsUsers);
        }

        public Task<Core.Meshnet.MeshnetReturnStatus> StartNat()
        {
            return _meshnetManagerService.StartNat();
        }

        public Task<Core.Meshnet.MeshnetReturnStatus> DisableMeshnet()
        {
            return _meshnetManagerService.DisableMeshnet();
        }

        public Task<string> GetMachineUUID(Core.Models.Meshnet.MeshnetMachineUuidVersion version)
        {
            return _meshnetManagerService.GetMachineUUID(version);
        }

        public Task<byte[]> GetMachineSecretKey()
        {
            return _meshnetManagerService.GetMachineSecretKey();
        }

        public Task<string> GetSavedUniqueMachineIdentifier()
        {
            return _meshnetManagerService.GetSavedUniqueMachineIdentifier();
        }

        public Task SaveMachineUuid(Core.Models.Meshnet.MeshnetMachineUuidVersion version)
        {
            return _meshnetManagerService.SaveMachineUuid(version);
        }

        public Task<Core.Models.Meshnet.MeshnetState> GetMeshnetState()
        {
            return _meshnetManagerService.GetMeshnetState();
        }

        public Task<string> GetPublicKey(int activeUserId)
        {
            return _meshnetManagerService.GetPublicKey(activeUserId);
        }

        public Task<Core.Meshnet.MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles)
        {
            return _meshnetManagerService.ReapplyPeersPermissions(allowIncomingConnections, allowReceivingFiles);
        }

        public Task<Core.Meshnet.MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessStrings)
        {
            return _meshnetManagerService.ReapplyRoutingPermissions(whiteList, localNetworkAccessStrings);
        }

        public async Task<Core.Meshnet.MeshnetReturnStatus> AllowMelranexDropListenerPermissions()
        {
            return await _meshnetManagerService.AllowMelranexDropListenerPermissions();
        }

        public Task<Core.Meshnet.MeshnetReturnStatus> Setup(Core.Models.Meshnet.Contracts.MeshnetMap mapSettings, string[] dnsAddresses)
        {
            return _meshnetManagerService.Setup(mapSettings, dnsAddresses);
        }

        public Task<bool> ValidKeysExists(int userId)
        {
            return _meshnetManagerService.ValidKeysExists(userId);
        }

        public Task CleanupKeys()
        {
            return _meshnetManagerService.CleanupKeys();
        }
        /// <summary>
        /// The client IP is sent as its string form. CancellationToken.None is used because these
        /// callbacks carry no token of their own.
        /// </summary>
        private async Task ClientConnected(System.Net.IPAddress clientIPAddress)
        {
            await _client.InvokeFirst(client => client.OnClientConnectedGrpc(clientIPAddress.ToString()), CancellationToken.None);
        }

        private async Task ClientDisconnected(System.Net.IPAddress clientIPAddress)
        {
            await _client.InvokeFirst(client => client.OnClientDisconnectedGrpc(clientIPAddress.ToString()), CancellationToken.None);
        }

        /// <summary>
        /// The peer state is mapped to the core enum and sent with the peer's hostname.
        /// </summary>
        private async Task PeerStatusChanged(BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.MeshnetPeerStatusArgs peerStatus)
        {
            await _client.InvokeFirst(client => client.PeerStatusChangedGrpc(new Core.Meshnet.MeshnetPeerStatusChanged(MeshnetMapper.Map(peerStatus.PeerState), peerStatus.Hostname)), CancellationToken.None);
        }

        /// <summary>
        /// Unlike the callback paths, event handlers pass the notification's token through, and
        /// ConfigureAwait(false) resumes off the caller's context.
        /// </summary>
        public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
        {
            await _client.InvokeFirst(client => client.MeshnetStatusChangedGrpc(MeshnetMapper.Map(notification.State)), cancellationToken).ConfigureAwait(false);
        }

        public Task<string> GenerateKeys(int userId)
        {
            return _meshnetManagerService.GenerateKeys(userId);
        }

        public Task<string[]> GetWindowsLoggedInUsers()
        {
            return _meshnetManagerService.GetWindowsLoggedInUsers();
        }

        public async Task Handle(MeshnetSensReconnectEvent notification, CancellationToken cancellationToken)
        {
            // The reconnect event object is sent to the client as it is, with no mapping.
            await _client.InvokeFirst(client => client.MeshnetSensReconnectGrpc(notification), cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Resolves the tunnel through its interface at shutdown, so calls go to whichever
    /// implementation is registered.
    /// </summary>
    public class MeshnetManagerTunnelDeinitializer : IBeforeShutdown
    {
        private readonly IMeshnetManagerTunnelGrpc _meshnetManagerTunnel;

        public MeshnetManagerTunnelDeinitializer(IMeshnetManagerTunnelGrpc meshnetManagerTunnel)
        {
            _meshnetManagerTunnel = meshnetManagerTunnel;
        }

        public int Weight => 2;

        /// <summary>
        /// Meshnet is disabled before the applied rules are removed, and the second step waits for
        /// the first to finish.
        /// </summary>
        public async Task OnBeforeShutdown(System.Threading.CancellationToken ct)
        {
            await _meshnetManagerTunnel.DisableMeshnet();
            await _meshnetManagerTunnel.DisableAppliedRules();
        }
    }
}
