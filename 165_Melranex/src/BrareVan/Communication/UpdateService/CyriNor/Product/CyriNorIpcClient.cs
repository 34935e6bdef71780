/*
 * Reports update progress to the update service over a named-pipe gRPC channel, using a session
 * handed in at construction rather than one negotiated here. Each public method follows the same
 * order: check that a session exists, stamp its token into the message, serialize the message to
 * JSON, encrypt it with the session, send it, and turn the reply into an RpcResult. UpdatesFound
 * and UpdatesDownloaded decrypt a typed message from the reply, while the other four only check an
 * empty reply. Every method reads the shared CurrentSession, so replacing it between calls changes
 * the token and keys used for the next request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Google.Protobuf;

using Grpc.Core;

using static Melranex.Communication.Grpc.CyriNorCommunicationService;
using Melranex.Communication.Ipc.Grpc;

using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.UpdateService.CyriNor.Data.Json;
using BrareVan.Communication.UpdateService.CyriNor.Interfaces;

namespace BrareVan.Communication.UpdateService.CyriNor.Product
{
    /// <summary>
    /// A simple ipc client for product.
    /// </summary>
    public class CyriNorIpcClient : IpcClientBase, ICyriNorIpcClient
    {
        /// <summary>
        /// Passed to CreatePipeClient in milliseconds: FromSeconds(5) gives a TotalMilliseconds of
        /// 5000.0, which is cast to the int 5000.
        /// </summary>
        private static readonly TimeSpan PipeConnectionTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Generated gRPC stub built over the pipe in the constructor; each public method calls one
        /// of its async RPCs.
        /// </summary>
        private readonly CyriNorCommunicationServiceClient _client;

        /// <summary>
        /// Reads through CurrentSession, so a session must be set; with CurrentSession null,
        /// reading this property throws instead of returning an empty Guid.
        /// </summary>
        public Guid SessionToken => CurrentSession.Token;

        public CyriNorIpcClient(string channel, RpcSession session)
        {
            // Opens the pipe client on the given channel with the 5000 ms connection timeout and
            // wraps it in the gRPC stub.
            _client = new CyriNorCommunicationServiceClient(CreatePipeClient(channel, (int)PipeConnectionTimeout.TotalMilliseconds));
            // The session is taken as given, with no key exchange here, and the methods below use
            // its token and keys for every request.
            CurrentSession = session;
        }

        /// <summary>
        /// Returns a failed KeyExchangeResult with InvalidArgument for any input without contacting
        /// the server, so this client's keys come only from the session passed to the constructor.
        /// </summary>
        protected override Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes)
        {
            return Task.FromResult(MakeKeyExchangeResultFailure(ErrorCode.InvalidArgument));
        }

        /// <summary>
        /// Updates found.
        /// </summary>
        public async Task<RpcResult<ProductUpdateFoundMessage>> UpdatesFound(ProductUpdateFoundMessage message, CancellationToken cancellationToken = default)
        {
            // Checked first so that a missing session fails with NoActiveSession instead of
            // throwing on the token read below.
            if (CurrentSession == null)
                return RpcResult<ProductUpdateFoundMessage>.Failure(ErrorCode.NoActiveSession);

            // Stamped before serializing so the token ends up inside the encrypted payload; this
            // overwrites whatever SessionToken the caller's message object held.
            message.SessionToken = CurrentSession.Token;

            // The JSON bytes are encrypted with the session's keys; a null result means no request
            // could be built and maps to SessionErrorObtainingRequest.
            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult<ProductUpdateFoundMessage>.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                // Awaited without ConfigureAwait(false), so the continuation resumes on the
                // caller's captured context, unlike the service client's calls.
                var response = await _client.UpdatesFoundAsync(request, cancellationToken: cancellationToken);
                // The reply carries an encrypted ProductUpdateFoundMessage, which is decrypted
                // with the same session that encrypted the request.
                return DecryptResponse<ProductUpdateFoundMessage>(CurrentSession, response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                // Only an RpcException with status Cancelled is turned into a result, reported as
                // RepositoryUnavailable; any other gRPC status propagates to the caller as an
                // exception.
                return RpcResult<ProductUpdateFoundMessage>.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// Updates downloaded.
        /// </summary>
        public async Task<RpcResult<ProductUpdateDownloadedMessage>> UpdatesDownloaded(ProductUpdateDownloadedMessage message, CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
                return RpcResult<ProductUpdateDownloadedMessage>.Failure(ErrorCode.NoActiveSession);

            message.SessionToken = CurrentSession.Token;

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult<ProductUpdateDownloadedMessage>.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                var response = await _client.UpdatesDownloadedAsync(request, cancellationToken: cancellationToken);
                // Same flow as UpdatesFound, but the decrypted reply is typed as
                // ProductUpdateDownloadedMessage.
                return DecryptResponse<ProductUpdateDownloadedMessage>(CurrentSession, response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<ProductUpdateDownloadedMessage>.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// No updates found.
        /// </summary>
        public async Task<RpcResult> NoUpdatesFound(ProductNoUpdateFoundMessage message, CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
                return RpcResult<ProductNoUpdateFoundMessage>.Failure(ErrorCode.NoActiveSession);

            message.SessionToken = CurrentSession.Token;

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult<ProductNoUpdateFoundMessage>.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                var response = await _client.NoUpdatesFoundAsync(request, cancellationToken: cancellationToken);
                // This notification gets no payload back; MakeRpcResultFromEmptyResponse turns the
                // empty reply into a result without decrypting anything.
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<ProductNoUpdateFoundMessage>.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// Updates installed.
        /// </summary>
        public async Task<RpcResult> UpdatesInstalled(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.NoActiveSession);

            // As in the other methods, the caller's message object is modified here before it is
            // sent.
            message.SessionToken = CurrentSession.Token;

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                var response = await _client.UpdatesInstalledAsync(request, cancellationToken: cancellationToken);
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// App update requires app shutdown and reopening.
        /// </summary>
        public async Task<RpcResult> AppShutdownRequired(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.NoActiveSession);

            message.SessionToken = CurrentSession.Token;

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                // UpdatesInstalled, SystemRebootRequired and UpdatesFailedToInstall send this same
                // ProductUpdateInstallResultMessage type, so the RPC invoked is what tells the
                // outcomes apart.
                var response = await _client.AppShutdownRequiredAsync(request, cancellationToken: cancellationToken);
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// Updates installed. Reboot Required.
        /// </summary>
        public async Task<RpcResult> SystemRebootRequired(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.NoActiveSession);

            message.SessionToken = CurrentSession.Token;

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                var response = await _client.SystemRebootRequiredAsync(request, cancellationToken: cancellationToken);
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.RepositoryUnavailable);
            }
        }

        /// <summary>
        /// Updates failed to install.
        /// </summary>
        public async Task<RpcResult> UpdatesFailedToInstall(ProductUpdateInstallResultMessage message, CancellationToken cancellationToken = default)
        {
            if (CurrentSession == null)
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.NoActiveSession);

            message.SessionToken = CurrentSession.Token;

            var request = CurrentSession.EncryptRequest(message.ToJsonBytes());

            if (request == null)
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.SessionErrorObtainingRequest);

            try
            {
                var response = await _client.UpdatesFailedToInstallAsync(request, cancellationToken: cancellationToken);
                return MakeRpcResultFromEmptyResponse(response);
            }
            catch (RpcException error) when (error.StatusCode == StatusCode.Cancelled)
            {
                // Cancellation is mapped the same way in all six methods, so callers get
                // RepositoryUnavailable instead of an exception for a cancelled call.
                return RpcResult<ProductUpdateInstallResultMessage>.Failure(ErrorCode.RepositoryUnavailable);
            }
        }
    }
}
