/*
 * Sends install, registration and heartbeat requests to the updater service over a named-pipe gRPC
 * channel, and negotiates its own session keys. Each request method first awaits
 * AcquireSessionAsync from the base class, then fails with NoActiveSession if CurrentSession is
 * still null. Otherwise it serializes the message to JSON, encrypts it with the session and sends
 * it. OnExchangeSessionKeysAsync performs the key-exchange RPC itself and returns the server's
 * public key and session token. Replies carry no payload and are turned into an RpcResult by
 * MakeRpcResultFromEmptyResponse.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Google.Protobuf;

using Grpc.Core;

using static Melranex.Communication.Grpc.CyriNorUpdaterService;
using Melranex.Communication.Ipc.Grpc;

using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.UpdateService.CyriNor.Data.Json;
using BrareVan.Communication.UpdateService.CyriNor.Interfaces;
using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.CyriNor.Service
{
    /// <summary>
    /// A simple ipc client. Provides project / service specific commands.
    /// </summary>
    public class CyriNorUpdateServiceIpcClient : IpcClientBase, ICyriNorUpdateServiceIpcClient
    {
        /// <summary>
        /// Converted to 5000 ms for CreatePipeClient.
        /// </summary>
        private static readonly TimeSpan PipeConnectionTimeout = TimeSpan.FromSeconds(5);

        private readonly CyriNorUpdaterServiceClient _client;

        /// <param name="channel">The client's communication pipe. This is usually a service name. Nothing long, descriptive or fancy.</param>
        public CyriNorUpdateServiceIpcClient(string channel)
        {
            // This constructor leaves CurrentSession unset, so the first request depends on
            // AcquireSessionAsync to obtain one.
            _client = new CyriNorUpdaterServiceClient(CreatePipeClient(channel, (int)PipeConnectionTimeout.TotalMilliseconds));
        }

        /// <param name="channel">The client's communication pipe. This is usually a service name. Nothing long, descriptive or fancy.</param>
        public CyriNorUpdateServiceIpcClient(string channel, RpcSession session) : this(channel)
        {
            // Starts with a supplied session; the chained constructor sets up the pipe and stub
            // first.
            CurrentSession = session;
        }

        /// <summary>
        /// Returns CurrentSession after AcquireSessionAsync completes; the result is null if no
        /// session is held at that point.
        /// </summary>
        public async Task<RpcSession?> GetSessionAsync()
        {
            await AcquireSessionAsync().ConfigureAwait(false);
            return CurrentSession;
        }

        /// <summary>
        /// Requests product installation.
        /// </summary>
        public async Task<RpcResult> InstallProduct(InstallProductMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync().ConfigureAwait(false);

            if (CurrentSession == null)
                return RpcResult.Failure(ErrorCode.NoActiveSession);

            // Unlike the product client, this client does not stamp a session token into the
            // message; the message is serialized exactly as given.
            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                // ConfigureAwait(false) here and on the other awaits lets the continuation run on
                // a thread-pool thread instead of the caller's context.
                var response = await _client.InstallProductAsync(request, cancellationToken: cancellationToken).ConfigureAwait(false);
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                // Only StatusCode.Cancelled is caught and reported as RepositoryUnavailable; other
                // RpcException statuses reach the caller.
                return RpcResult.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// Requests extension installation.
        /// </summary>
        public async Task<RpcResult> InstallExtension(InstallExtensionMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync().ConfigureAwait(false);

            if (CurrentSession == null)
                return RpcResult.Failure(ErrorCode.NoActiveSession);

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                // This awaits the asynchronous stub, so the calling thread does not wait for the
                // reply.
                var response = await _client.InstallExtensionAsync(request, cancellationToken: cancellationToken).ConfigureAwait(false);
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// Registers BrareVan product to who-is-online.
        /// </summary>
        public async Task<RpcResult> RegisterMelranexCyriNor(CyriNorRegistrationMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync().ConfigureAwait(false);

            if (CurrentSession == null)
                return RpcResult.Failure(ErrorCode.NoActiveSession);

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                // The public method name and the RPC name differ; RegisterBrareVanProductAsync is
                // the stub call that carries this registration.
                var response = await _client.RegisterBrareVanProductAsync(request, cancellationToken: cancellationToken).ConfigureAwait(false);
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// Sends alive check-in message to-is-online.
        /// </summary>
        public async Task<RpcResult> Heartbeat(SimpleProductRequestMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync().ConfigureAwait(false);

            if (CurrentSession == null)
                return RpcResult.Failure(ErrorCode.NoActiveSession);

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                // Same flow as the other requests: the heartbeat is its own RPC with an empty
                // reply.
                var response = await _client.HeartbeatAsync(request, cancellationToken: cancellationToken).ConfigureAwait(false);
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        protected override async Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes)
        {
            // Sent without a cancellation token, so the exchange runs until the server answers or
            // the call fails; an RpcException from it is not caught here.
            var serverResponse = await _client.ExchangeSessionKeysAsync(MakeNewPublicKeyRequest(publicKeyBytes)).ConfigureAwait(false);

            // A failed exchange passes the server's numeric error code through to ErrorCode by a
            // plain cast.
            if (!serverResponse.Success)
                return MakeKeyExchangeResultFailure((ErrorCode)serverResponse.ErrorCode);

            // On success, the server public key and the session token are both copied out of their
            // protobuf ByteStrings into byte arrays for MakeKeyExchangeResultSuccess.
            return MakeKeyExchangeResultSuccess(serverResponse.ServerPublicKey.ToByteArray(), serverResponse.SessionToken.ToByteArray());
        }
    }
}
