/*
 * Sends update-status notifications through the product communication gRPC service over a
 * pipe-based channel, with every payload encrypted by a session that is handed in at construction.
 * The constructor builds the generated gRPC client on a pipe transport and stores the session in
 * CurrentSession, which the Session property and every call share. Each notification method takes
 * the same path: it refuses when no session is set, stamps the session token into the message,
 * serializes the message to JSON and encrypts it, sends it, then turns the reply into an
 * RpcResult. Key exchange is refused, so the session cannot be negotiated through this client and
 * must come from the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.UpdateService.Data;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using ErrorCode = BrareVan.Communication.Ipc.Annotations.ErrorCode;
using GrpcEncryptedRequest = Melranex.Communication.Ipc.Grpc.EncryptedRequest;
using GrpcEncryptedResponse = Melranex.Communication.Ipc.Grpc.EncryptedResponse;

namespace BrareVan.Communication.UpdateService.Product
{
    public class ProductIpcClient : IpcClientBase, IProductIpcClient
    {
        /// <summary>
        /// Returns the same session the calls encrypt with; if the constructor was given null,
        /// every call returns ServiceNotAvailable without touching the pipe.
        /// </summary>
        public RpcSession Session => CurrentSession;

        /// <summary>
        /// Readonly, so one gRPC client and its pipe connection serve the object for its whole
        /// lifetime.
        /// </summary>
        protected readonly Melranex.Communication.Grpc.ProductCommunicationService.ProductCommunicationServiceClient
            Client;

        public ProductIpcClient(string channel, RpcSession session)
        {
            // The pipe connection timeout is cast to whole milliseconds, so any fractional part is
            // dropped before it reaches CreatePipeClient.
            Client = new Melranex.Communication.Grpc.ProductCommunicationService.ProductCommunicationServiceClient(
                CreatePipeClient(
                    channel, ((int)Constants.PipeConnectionTimeout.TotalMilliseconds)));
            CurrentSession = session;
        }

        /// <summary>
        /// Any attempt to negotiate keys through this client completes at once with a NotSupported
        /// failure, so encryption depends entirely on the session given to the constructor.
        /// </summary>
        protected override Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes)
        {
            return Task.FromResult(
                MakeKeyExchangeResultFailure(ErrorCode.NotSupported));
        }

        /// <summary>
        /// Returns the product's reply decrypted into an UpdateFoundMessage. A missing session, a
        /// failed encryption and a cancelled call come back as failure results rather than
        /// exceptions, but an RpcException with any other status code is not caught and reaches the
        /// caller.
        /// </summary>
        public async Task<RpcResult<UpdateFoundMessage>> UpdatesFound(UpdateFoundMessage message,
            CancellationToken cancellationToken = default)
        {
            if (Session == null)
            {
                return RpcResult<UpdateFoundMessage>.Failure(ErrorCode.ServiceNotAvailable);
            }

            // The caller's message object is modified here, and the assignment must precede
            // ToJsonBytes so the token is part of the encrypted payload.
            message.SessionToken = Session.Token;

            // A null from EncryptRequest is treated as a packing failure and nothing is sent.
            var encryptedRequest = Session.EncryptRequest(message.ToJsonBytes());

            if (encryptedRequest == null)
            {
                return RpcResult<UpdateFoundMessage>.Failure(ErrorCode.ErrorPackingMessage);
            }

            try
            {
                // No headers or deadline are passed, so only the cancellation token and the
                // transport bound the call; cancellation surfaces as an RpcException with status
                // Cancelled, which the filter below maps to a result.
                var encryptedResponse =
                    await Client.UpdatesFoundAsync(encryptedRequest, null, null, cancellationToken);

                // The reply is decrypted with the same session that encrypted the request.
                return DecryptResponse<UpdateFoundMessage>(CurrentSession, encryptedResponse);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<UpdateFoundMessage>.Failure(ErrorCode.Cancelled);
            }
        }

        /// <summary>
        /// Follows the same sequence as UpdatesFound, but decrypts the reply into an
        /// UpdateDownloadedMessage.
        /// </summary>
        public async Task<RpcResult<UpdateDownloadedMessage>> UpdatesDownloaded(UpdateDownloadedMessage message,
            CancellationToken cancellationToken = default)
        {
            if (Session == null)
            {
                return RpcResult<UpdateDownloadedMessage>.Failure(ErrorCode.ServiceNotAvailable);
            }

            message.SessionToken = Session.Token;

            var encryptedRequest = Session.EncryptRequest(message.ToJsonBytes());

            if (encryptedRequest == null)
            {
                return RpcResult<UpdateDownloadedMessage>.Failure(ErrorCode.ErrorPackingMessage);
            }

            try
            {
                var encryptedResponse =
                    await Client.UpdatesDownloadedAsync(encryptedRequest, null, null, cancellationToken);

                return DecryptResponse<UpdateDownloadedMessage>(CurrentSession, encryptedResponse);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<UpdateDownloadedMessage>.Failure(ErrorCode.Cancelled);
            }
        }

        /// <summary>
        /// Takes no caller payload: it builds a SimpleServerRequestMessage that carries only the
        /// session token, and the reply is reduced by MakeRpcResultFromEmptyResponse to a plain
        /// success or failure result with no data.
        /// </summary>
        public async Task<RpcResult> NoUpdatesFound(CancellationToken cancellationToken = default)
        {
            if (Session == null)
            {
                return RpcResult.Failure(ErrorCode.ServiceNotAvailable);
            }

            var message = new SimpleServerRequestMessage
            {
                SessionToken = Session.Token
            };

            var encryptedRequest = Session.EncryptRequest(message.ToJsonBytes());

            if (encryptedRequest == null)
            {
                return RpcResult.Failure(ErrorCode.ErrorPackingMessage);
            }

            try
            {
                var encryptedResponse =
                    await Client.NoUpdatesFoundAsync(encryptedRequest, null, null, cancellationToken);

                return MakeRpcResultFromEmptyResponse(encryptedResponse);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.Cancelled);
            }
        }


        /// <summary>
        /// Reports install results; the reply carries no message, so only success or failure is
        /// returned. The caller's message has its SessionToken overwritten.
        /// </summary>
        public async Task<RpcResult> UpdatesInstalled(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            if (Session == null)
            {
                return RpcResult.Failure(ErrorCode.ServiceNotAvailable);
            }

            message.SessionToken = Session.Token;

            var encryptedRequest = Session.EncryptRequest(message.ToJsonBytes());

            if (encryptedRequest == null)
            {
                return RpcResult.Failure(ErrorCode.ErrorPackingMessage);
            }

            try
            {
                var encryptedResponse =
                    await Client.UpdatesInstalledAsync(encryptedRequest, null, null, cancellationToken);

                return MakeRpcResultFromEmptyResponse(encryptedResponse);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.Cancelled);
            }
        }

        /// <summary>
        /// Sends the same UpdateInstallResultMessage type as UpdatesInstalled to a different RPC,
        /// with the same token stamping, encryption and error mapping.
        /// </summary>
        public async Task<RpcResult> AppShutdownRequired(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            if (Session == null)
            {
                return RpcResult.Failure(ErrorCode.ServiceNotAvailable);
            }

            message.SessionToken = Session.Token;

            GrpcEncryptedRequest encryptedRequest = Session?.EncryptRequest(message.ToJsonBytes());

            if (encryptedRequest == null)
            {
                return RpcResult.Failure(ErrorCode.ErrorPackingMessage);
            }

            try
            {
                var encryptedResponse =
                    await Client.AppShutdownRequiredAsync(encryptedRequest, null, null, cancellationToken);

                return MakeRpcResultFromEmptyResponse(encryptedResponse);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.Cancelled);
            }
        }

        /// <summary>
        /// Same sequence as AppShutdownRequired, sent through the SystemRebootRequired RPC; the
        /// reply is reduced to success or failure.
        /// </summary>
        public async Task<RpcResult> SystemRebootRequired(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            if (Session == null)
            {
                return RpcResult.Failure(ErrorCode.ServiceNotAvailable);
            }

            message.SessionToken = Session.Token;

            GrpcEncryptedRequest encryptedRequest = Session?.EncryptRequest(message.ToJsonBytes());

            if (encryptedRequest == null)
            {
                return RpcResult.Failure(ErrorCode.ErrorPackingMessage);
            }

            try
            {
                var encryptedResponse =
                    await Client.SystemRebootRequiredAsync(encryptedRequest, null, null, cancellationToken);

                return MakeRpcResultFromEmptyResponse(encryptedResponse);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.Cancelled);
            }
        }

        /// <summary>
        /// Same sequence as UpdatesInstalled, sent through the UpdatesFailedToInstall RPC; the
        /// caller's message is mutated with the session token before encryption.
        /// </summary>
        public async Task<RpcResult> UpdatesFailedToInstall(UpdateInstallResultMessage message,
            CancellationToken cancellationToken = default)
        {
            if (Session == null)
            {
                return RpcResult.Failure(ErrorCode.ServiceNotAvailable);
            }

            message.SessionToken = Session.Token;


            GrpcEncryptedRequest encryptedRequest = Session?.EncryptRequest(message.ToJsonBytes());

            if (encryptedRequest == null)
            {
                return RpcResult.Failure(ErrorCode.ErrorPackingMessage);
            }

            try
            {
                var encryptedResponse =
                    await Client.UpdatesFailedToInstallAsync(encryptedRequest, null, null, cancellationToken);

                return MakeRpcResultFromEmptyResponse(encryptedResponse);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.Cancelled);
            }
        }

        /// <summary>
        /// Like NoUpdatesFound, it builds the request itself with only the session token, so the
        /// caller supplies nothing but the cancellation token.
        /// </summary>
        public async Task<RpcResult> UpdatesFailedToDownload(CancellationToken cancellationToken = default)
        {
            if (Session == null)
            {
                return RpcResult.Failure(ErrorCode.ServiceNotAvailable);
            }

            var message = new SimpleServerRequestMessage
            {
                SessionToken = Session.Token
            };

            GrpcEncryptedRequest encryptedRequest = Session?.EncryptRequest(message.ToJsonBytes());

            if (encryptedRequest == null)
            {
                return RpcResult.Failure(ErrorCode.ErrorPackingMessage);
            }

            try
            {
                var encryptedResponse =
                    await Client.UpdatesFailedToDownloadAsync(encryptedRequest, null, null, cancellationToken);

                return MakeRpcResultFromEmptyResponse(encryptedResponse);
            }
            catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult.Failure(ErrorCode.Cancelled);
            }
        }
    }
}
