/*
 * Connects the app to a Meshnet manager service over a pipe. Outgoing requests go through one pipe
 * caller obtained from discovery, and incoming service callbacks become in-process events
 * published on the event facade. Most requests call InvokeFirstOrDefault with a fallback value and
 * CancellationToken.None. Enable and disable instead go through the private Invoke helper, which
 * turns pipe failures caused by a cryptographic error into specific exceptions. State changes can
 * be pushed by the service through MeshnetStatusChangedGrpc or pulled through
 * GetMeshnetStateAndNotify. Both share one last-seen state field, so a MeshnetStateEvent is
 * published only when the state differs from the last one recorded.
 */
#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.Meshnet.App.Errors;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using LorbeRel.Core;
using LorbeRel.Core.Meshnet;
using LorbeRel.ServiceProxy.Meshnet;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure
{
    /// <summary>
    /// Client for communication between MeshnetUserApp and ClientService.
    /// </summary>
    /// <remarks>
    /// This class handles the connection between frontend and backend.
    /// The communication is done through the use of IPC (https://en.wikipedia.org/wiki/Inter-process_communication).
    /// It is a wrapper around an internal, pipe-based client.
    /// </remarks>
    internal class MeshnetServiceClient : IServe<IMeshnetEventsCallbackGrpc>,
        IMeshnetEventsCallbackGrpc,
        IEventHandler<GetAndNotifyMeshnetStateEvent>,
        IMeshnetServiceClient
    {
        /// <summary>
        /// Single pipe caller used by every outgoing request. It is resolved once in the
        /// constructor and shared by all calls afterwards.
        /// </summary>
        private readonly IPipeCaller<IMeshnetManagerTunnelGrpc> _meshnetManagerTunnelGrpc;
        private readonly ILogger<MeshnetServiceClient> _logger;

        public MeshnetServiceClient(IPipeDiscovery pipeDiscovery,
            IEventFacade eventFacade,
            ILogger<MeshnetServiceClient> logger)
        {
            _meshnetManagerTunnelGrpc = pipeDiscovery.GetCaller<IMeshnetManagerTunnelGrpc>();
            _logger = logger;
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// Unlike the value-returning requests, this uses InvokeFirst with no fallback value and
        /// only awaits completion.
        /// </summary>
        public async Task EnableMeshnetLeakGuard()
        {
            await _meshnetManagerTunnelGrpc.InvokeFirst(
                client => client.EnableMeshnetLeakGuard(),
                CancellationToken.None);
        }

        public async Task CleanupKeys()
        {
            await _meshnetManagerTunnelGrpc.InvokeFirst(
                client => client.CleanupKeys(),
                CancellationToken.None);
        }

        /// <summary>
        /// The ?? gives an empty array instead of null even when InvokeFirstOrDefault yields null,
        /// so callers can check Length without a null test.
        /// </summary>
        public async Task<byte[]> GetPrivateKey(int activeUserId) =>
            await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault<byte[]>(
                        async client => await client.GetPrivateKey(activeUserId),
                        Array.Empty<byte>(),
                        CancellationToken.None) ?? Array.Empty<byte>();

        public async Task<MeshnetReturnStatus> DisableMeshnet()
        {
            _logger.LogInformation("Disabling Meshnet ClientService");

            // When the service's pipe server is not available, Meshnet is treated as already off
            // and Success is returned without any call, so disabling succeeds even with no running
            // service.
            if (!PipeServerNames.LorbeRelServiceServer.IsAvailable())
            {
                _logger.LogInformation("Channel doesn't exist - returning success");
                return MeshnetReturnStatus.Success;
            }

            // The mapper returns a MeshnetDisablePipeCryptoException only when the pipe failure
            // wraps a CryptographicException. For any other pipe failure it returns null, which
            // Invoke treats as no mapped failure.
            return await Invoke(
                client => client.DisableMeshnet(),
                pipeException
                    => pipeException?.InnerException is System.Security.Cryptography.CryptographicException
                        ? new MeshnetDisablePipeCryptoException("Failed to disable Meshnet, pipe encryption failed.", pipeException)
                        : null!);
        }

        /// <summary>
        /// This and the other status-returning requests below pass default(MeshnetReturnStatus) as
        /// the fallback value of InvokeFirstOrDefault.
        /// </summary>
        public async Task<MeshnetReturnStatus> SetupMesh(MeshnetMap meshMap, string[] dnsAddresses) =>
            await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.Setup(meshMap, dnsAddresses),
                        default(MeshnetReturnStatus),
                        CancellationToken.None);

        public async Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles) =>
            await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.ReapplyPeersPermissions(allowIncomingConnections, allowReceivingFiles),
                        default(MeshnetReturnStatus),
                        CancellationToken.None);

        public async Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessIps) =>
            await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.ReapplyRoutingPermissions(whiteList, localNetworkAccessIps),
                        default(MeshnetReturnStatus),
                        CancellationToken.None);

        public async Task<MeshnetReturnStatus> AllowMelranexDropListenerPermissions() =>
            await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.AllowMelranexDropListenerPermissions(),
                        default(MeshnetReturnStatus),
                        CancellationToken.None);

        /// <summary>
        /// The fallback is null, so callers must handle a null key.
        /// PersistentMeshnetKeysProvider.GetPublicMeshKey turns null and empty keys into null.
        /// </summary>
        public Task<string> GetPublicKey(int activeUserId) =>
            _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.GetPublicKey(activeUserId),
                        null!,
                        CancellationToken.None);

        /// <summary>
        /// Falls back to false, so a missing result reads as no valid keys for that user.
        /// </summary>
        public Task<bool> ValidKeysExists(int userId) =>
            _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.ValidKeysExists(userId),
                        false,
                        CancellationToken.None);

        /// <summary>
        /// Goes through Invoke like DisableMeshnet but maps crypto pipe failures to
        /// MeshnetEnablePipeCryptoException. There is no pipe-availability pre-check on this path.
        /// </summary>
        public async Task<MeshnetReturnStatus> Enable(
            int activeUserId,
            string meshnetDeviceIp,
            bool needToDelayStartup,
            string currentWindowsUsers)
                => await Invoke(
                        client => client.EnableMeshnet(
                            activeUserId,
                            meshnetDeviceIp,
                            needToDelayStartup,
                            currentWindowsUsers),
                        pipeException => pipeException?.InnerException is System.Security.Cryptography.CryptographicException
                                         ? new MeshnetEnablePipeCryptoException("Failed to enable Meshnet, pipe encryption failed.", pipeException)
                                         : null!);

        public async Task<MeshnetReturnStatus> StartNat() =>
            await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.StartNat(),
                        default(MeshnetReturnStatus),
                        CancellationToken.None);

        public async Task<string> GetMachineUUID(MeshnetMachineUuidVersion version) =>
            await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.GetMachineUUID(version),
                        null!,
                        CancellationToken.None);

        /// <summary>
        /// Retrieves the secret key of this device.
        /// </summary>
        /// <returns>
        /// The machine secret key, or null if the client service is unavailable.
        /// </returns>
        public Task<byte[]?> GetMachineSecretKey() =>
            _meshnetManagerTunnelGrpc.InvokeFirstOrDefault<byte[]>(
                async client => await client.GetMachineSecretKey(), null!, CancellationToken.None);

        /// <summary>
        /// Gets the current device identifier that has been previously saved.
        /// Used for checking device changes for re-registration.
        /// </summary>
        /// <returns>Current saved unique device identifier or null if not saved / found</returns>
        public Task<string?> GetSavedUniqueMachineIdentifier() =>
            _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                client => client.GetSavedUniqueMachineIdentifier(), null!, CancellationToken.None);

        public Task SaveMachineUuid(MeshnetMachineUuidVersion version) =>
            _meshnetManagerTunnelGrpc.InvokeFirst(
                client => client.SaveMachineUuid(version),
                CancellationToken.None);

        /// <summary>
        /// When the service cannot be reached, the state is reported as Off.
        /// </summary>
        public Task<MeshnetState> GetState() =>
            _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.GetMeshnetState(),
                        MeshnetState.Off,
                        CancellationToken.None);

        /// <summary>
        /// Fallback is null. PersistentMeshnetKeysProvider.GenerateKeys passes this value through
        /// unchanged for the current user.
        /// </summary>
        public Task<string?> GenerateKeys(int userId) =>
            _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.GenerateKeys(userId),
                        null!,
                        CancellationToken.None);

        public Task<string[]?> GetWindowsLoggedInUsers() =>
            _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                        client => client.GetWindowsLoggedInUsers(),
                        null!,
                        CancellationToken.None);

        /// <summary>
        /// IPAddress.Parse throws for a null or malformed address string, and it does so before
        /// anything is published.
        /// </summary>
        public Task OnClientConnectedGrpc(string ipClient)
            => _eventFacade.Publish(new MeshnetClientConnectedEvent(System.Net.IPAddress.Parse(ipClient)));

        public Task OnClientDisconnectedGrpc(string ipClient)
            => _eventFacade.Publish(new MeshnetClientDisconnectedEvent(System.Net.IPAddress.Parse(ipClient)));

        public Task PeerStatusChangedGrpc(MeshnetPeerStatusChanged peerStatus)
        {
            return _eventFacade.Publish(new MeshnetPeerStatusChangedEvent(peerStatus));
        }

        /// <summary>
        /// Last state seen by either MeshnetStatusChangedGrpc or GetMeshnetStateAndNotify. It
        /// starts at default(MeshnetState), so a first state equal to that default publishes no
        /// event.
        /// </summary>
        private MeshnetState _previousMeshnetState;

        public Task MeshnetStatusChangedGrpc(MeshnetState state)
        {
            // Example: if the last recorded state is On and the service reports On again, nothing
            // is published. A following Off is recorded and published once.
            if (_previousMeshnetState == state)
            {
                return Task.CompletedTask;
            }

            // The field is updated before Publish is called, so an identical report arriving while
            // that publish is pending is already suppressed.
            _previousMeshnetState = state;
            return _eventFacade.Publish(new MeshnetStateEvent(state));
        }

        public Task MeshnetSensReconnectGrpc(MeshnetSensReconnectEvent sensEvent)
            => _eventFacade.Publish(new MeshnetSensReconnectEvent());

        /// <summary>
        /// Retrieves the current meshnet state and notifies subscribers by firing an event when it has changed.
        /// </summary>
        /// <returns>Current meshnet state.</returns>
        public async Task<MeshnetState> GetMeshnetStateAndNotify()
        {
            // GetState falls back to MeshnetState.Off. If the service is unreachable while the
            // last recorded state was something else, this records Off and publishes it.
            var state = await GetState();

            if (_previousMeshnetState == state)
            {
                return state;
            }

            _previousMeshnetState = state;
            await _eventFacade.Publish(new MeshnetStateEvent(state));
            return state;
        }

        /// <summary>
        /// Handles a <see cref="GetAndNotifyMeshnetStateEvent"/> event.
        /// </summary>
        /// <param name="notification">Event notification.</param>
        /// <param name="cancellationToken">Task cancellation token. Has to be provided.</param>
        public async Task Handle(
            GetAndNotifyMeshnetStateEvent notification,
            CancellationToken cancellationToken)
        {
            // The returned state is discarded; only the publish-on-change side effect matters
            // here.
            await GetMeshnetStateAndNotify();
        }

        /// <summary>
        /// Runs a status-returning request and converts pipe failures through toException. The
        /// mapped exception is captured in a closure variable because the delegate runs inside
        /// InvokeFirstOrDefault.
        /// </summary>
        private async Task<MeshnetReturnStatus> Invoke(
            Func<IMeshnetManagerTunnelGrpc, Task<MeshnetReturnStatus>> invoke,
            Func<PipeException?, Exception> toException)
        {
            Exception? failure = null;
            var result = await _meshnetManagerTunnelGrpc.InvokeFirstOrDefault(
                async client =>
                {
                    try
                    {
                        return await invoke(client);
                    }
                    catch (PipeException exception)
                    {
                        failure = toException(exception);
                        // Rethrowing keeps the original PipeException visible to
                        // InvokeFirstOrDefault, while the mapped exception waits in failure.
                        throw;
                    }
                },
                default(MeshnetReturnStatus),
                CancellationToken.None);

            // A mapper that returned null leaves failure null. For unmapped pipe errors, whatever
            // InvokeFirstOrDefault returned is passed back instead of an exception.
            if (failure is not null)
            {
                throw failure;
            }

            return result;
        }

        /// <summary>
        /// Target for the events built from service callbacks and state changes.
        /// </summary>
        private readonly IEventFacade _eventFacade;
    }
}
