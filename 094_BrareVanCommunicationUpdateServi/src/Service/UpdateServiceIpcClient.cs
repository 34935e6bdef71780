/*
 * Wraps a gRPC client, reached over a named pipe channel, for an update service. Most product
 * calls share one path: get a session from the base class, JSON-serialise the message, encrypt it
 * with that session, send it, and turn the reply into an RpcResult. CurrentSession is shared by
 * every call, and OnExchangeSessionKeysAsync supplies the server side of the key exchange for the
 * base class. A gRPC Cancelled status becomes ServerNotAvailable in each call, while
 * GetServiceCapabilities needs no session and sets its own timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using static Melranex.Communication.Grpc.UpdaterService;
using Melranex.Communication.Ipc.Grpc;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.UpdateService.Data;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using Annotations = BrareVan.Communication.Ipc.Annotations;

namespace BrareVan.Communication.UpdateService.Service
{
    public class UpdateServiceIpcClient : IpcClientBase, IUpdateServiceIpcClient
    {
        /// <summary>
        /// Generated stub created once per instance, so every call here goes over the same pipe
        /// client.
        /// </summary>
        protected readonly UpdaterServiceClient Client;

        public UpdateServiceIpcClient(string channel)
        {
            // The connection timeout is passed as whole milliseconds, and the int cast drops any
            // fractional part.
            Client = new UpdaterServiceClient(CreatePipeClient(channel, (int) Constants.PipeConnectionTimeout.TotalMilliseconds));
        }

        public UpdateServiceIpcClient(string channel, RpcSession session)
            : this(channel)
        {
            // Chaining to the channel constructor builds the pipe client before the supplied
            // session is stored.
            CurrentSession = session;
        }

        public RpcSession GetSession()
        {
            // CurrentSession can still be null after acquisition, as the null checks in the RPC
            // methods show, so callers must handle a null return.
            AcquireSession();
            return CurrentSession;
        }

        public async Task<RpcSession> GetSessionAsync()
        {
            await AcquireSessionAsync();
            return CurrentSession;
        }

        protected override async Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes)
        {
            var response = await Client.ExchangeSessionKeysAsync(MakeNewPublicKeyRequest(publicKeyBytes));
            if (!response.Success)
            {
                // The server's numeric error code is cast straight to the annotation enum, which
                // relies on both enums using the same numeric values.
                return MakeKeyExchangeResultFailure((Annotations.ErrorCode) response.ErrorCode);
            }

            // The server key and session token are copied out of protobuf ByteStrings into plain
            // arrays for the base class.
            return MakeKeyExchangeResultSuccess(response.ServerPublicKey.ToByteArray(), response.SessionToken.ToByteArray());
        }

        public async Task<RpcResult<GetLatestReleaseResponse>> GetLatestRelease(GetLatestReleaseMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync();

            // Acquisition does not throw when it fails, so a missing session is detected here and
            // reported as SessionNotFound.
            if (CurrentSession == null)
            {
                return RpcResult<GetLatestReleaseResponse>.Failure(Annotations.ErrorCode.SessionNotFound);
            }

            // A null request means encryption failed, which is reported as the generic Failed
            // code.
            EncryptedRequest request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
            {
                return RpcResult<GetLatestReleaseResponse>.Failure(Annotations.ErrorCode.Failed);
            }

            try
            {
                var response = await Client.GetLatestReleaseAsync(request, cancellationToken: cancellationToken);
                // The reply must be decrypted with the same session that encrypted the request.
                var result = DecryptResponse<GetLatestReleaseResponse>(CurrentSession, response);
                // A reply that cannot be decrypted and a server-side failure both become
                // InvalidServerResponse, so any error code the server sent is lost.
                if (result == null || !result.IsSuccess)
                {
                    return RpcResult<GetLatestReleaseResponse>.Failure(Annotations.ErrorCode.InvalidServerResponse);
                }

                return result;
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                // Only the Cancelled status is caught, and any other RpcException reaches the
                // caller.
                return RpcResult<GetLatestReleaseResponse>.Failure(Annotations.ErrorCode.ServerNotAvailable);
            }
        }

        public async Task<RpcResult> RegisterProductV3(ProductRegistrationMessageV3 message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync();

            if (CurrentSession == null)
            {
                return RpcResult.Failure(Annotations.ErrorCode.SessionNotFound);
            }

            EncryptedRequest request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
            {
                return RpcResult.Failure(Annotations.ErrorCode.Failed);
            }

            try
            {
                // The reply carries no payload, so MakeRpcResultFromEmptyResponse decides success
                // or failure from the reply alone.
                return MakeRpcResultFromEmptyResponse(await Client.RegisterProductAsync(request, cancellationToken: cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(Annotations.ErrorCode.ServerNotAvailable);
            }
        }

        public Task<RpcResult> RegisterProductV2(ProductRegistrationMessageV2 message, CancellationToken cancellationToken = default) {
            // A V2 message is accepted where a V3 message is expected, so V2 registration goes
            // through the V3 path unchanged.
            return RegisterProductV3(message, cancellationToken);
        }

        public Task<RpcResult> RegisterProduct(ProductRegistrationMessage message, CancellationToken cancellationToken = default) {
            // The oldest overload forwards to V2 and then to V3, so all three registration methods
            // end in the same RegisterProductAsync call.
            return RegisterProductV2(message, cancellationToken);
        }

        public async Task<RpcResult> CheckForProductUpdates(CheckForProductUpdatesMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync();

            if (CurrentSession == null)
            {
                return RpcResult.Failure(Annotations.ErrorCode.SessionNotFound);
            }

            EncryptedRequest request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
            {
                return RpcResult.Failure(Annotations.ErrorCode.Failed);
            }

            try
            {
                // Follows the same session, encryption and error mapping as registration, but
                // calls the update-check RPC.
                return MakeRpcResultFromEmptyResponse(await Client.CheckForProductUpdatesAsync(request, cancellationToken: cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(Annotations.ErrorCode.ServerNotAvailable);
            }
        }

        public async Task<RpcResult> Heartbeat(SimpleProductRequestMessage message, CancellationToken cancellationToken = default)
        {
            await AcquireSessionAsync();

            if (CurrentSession == null)
            {
                return RpcResult.Failure(Annotations.ErrorCode.SessionNotFound);
            }

            EncryptedRequest request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
            {
                return RpcResult.Failure(Annotations.ErrorCode.Failed);
            }

            try
            {
                // The heartbeat reuses the encrypted request path, so it also fails with
                // SessionNotFound when no session can be acquired.
                return MakeRpcResultFromEmptyResponse(await Client.ProductHeartbeatAsync(request, cancellationToken: cancellationToken));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(Annotations.ErrorCode.ServerNotAvailable);
            }
        }

        public async Task<RpcResult<ServiceCapabilitiesMessage>> GetServiceCapabilities()
        {
            // The token source cancels after IpcTimeout, which bounds this call without a caller
            // token, and the call is sent unencrypted without a session.
            var cts = new CancellationTokenSource(Constants.IpcTimeout);
            try
            {
                var response = await Client.GetServiceCapabilitiesAsync(new EmptyRequest(), cancellationToken: cts.Token);
                return RpcResult<ServiceCapabilitiesMessage>.Success(ServiceCapabilitiesMessage.FromCapabilitiesResponse(response));
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<ServiceCapabilitiesMessage>.Failure(Annotations.ErrorCode.ServerNotAvailable);
            }
            catch (Exception)
            {
                // Every other exception is reported as IpcTimeout, including RPC failures other
                // than Cancelled and errors raised while building the capabilities message.
                return RpcResult<ServiceCapabilitiesMessage>.Failure(Annotations.ErrorCode.IpcTimeout);
            }
            finally
            {
                // Disposing in finally releases the token source's timer on every exit path.
                cts.Dispose();
            }
        }
    }
}
