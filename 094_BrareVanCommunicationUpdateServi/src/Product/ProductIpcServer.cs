/*
 * Receives product-side update notifications over a gRPC service and hands each one to a callback
 * set by the host. The nested ProductCommunicationServiceServer is bound as the gRPC service and
 * forwards every call to a private handler here. Each handler decodes the request with the shared
 * RpcSession and rejects it unless its SessionToken matches the one captured at construction. It
 * then runs the matching invoker, which calls the host's callback or supplies a default result.
 * Found and downloaded notifications echo the message back encoded; the others return an
 * EmptyResponse built from the callback's RpcResult.
 */
using System;
using System.Threading.Tasks;
using Grpc.Core;
using Melranex.Communication.Grpc;
using Melranex.Communication.Ipc.Core.AsyncLock;
using Melranex.Communication.Ipc.Grpc;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Abstract;
using BrareVan.Communication.Ipc.Core.Json;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using BrareVan.Communication.UpdateService.Utils;
using static BrareVan.Communication.Ipc.Core.Abstract.JsonMessage;

namespace BrareVan.Communication.UpdateService.Product;

    /// <summary>
    ///     IPC server implementation for the product-side communication.
    /// </summary>
    public class ProductIpcServer : IpcServerBase, IProductIpcServer
    {
        /// <summary>
        /// Session used to decode every request and encode every reply; the same instance serves
        /// all calls handled by this server.
        /// </summary>
        private readonly RpcSession _session;
        /// <summary>
        /// Token captured once from the session at construction. Each handler compares it with the
        /// SessionToken inside the decoded message, and a mismatch stops the request before any
        /// callback runs.
        /// </summary>
        private readonly Guid _sessionToken;

        #region Events

        /// <summary>
        ///     Event handler for the "updates found" notification.
        /// </summary>
        public Func<UpdateFoundMessage, Task<RpcResult>>? OnUpdatesFound { get; set; }

        /// <summary>
        ///     Event handler for the "updates ready" notification.
        /// </summary>
        public Func<UpdateDownloadedMessage, Task<RpcResult>>? OnUpdatesDownloaded { get; set; }

        /// <summary>
        ///     Event handler for the "no updates found" notification.
        /// </summary>
        public Func<Task<RpcResult>>? OnNoUpdatesFound { get; set; }

        /// <summary>
        ///     Event handler for the "app shutdown required" notification.
        /// </summary>
        public Func<UpdateInstallResultMessage, Task<RpcResult>>? OnAppShutdownRequired { get; set; }

        /// <summary>
        ///     Event handler for the "system reboot required" notification.
        /// </summary>
        public Func<UpdateInstallResultMessage, Task<RpcResult>>? OnSystemRebootRequired { get; set; }

        /// <summary>
        ///     Event handler for the "updates installed" notification.
        /// </summary>
        public Func<UpdateInstallResultMessage, Task<RpcResult>>? OnUpdatesInstalled { get; set; }

        /// <summary>
        ///     Event handler for the "updates failed to install" notification.
        /// </summary>
        public Func<UpdateInstallResultMessage, Task<RpcResult>>? OnUpdatesFailedToInstall { get; set; }

        /// <summary>
        ///     Event handler for the "updates failed to download" notification.
        /// </summary>
        public Func<Task<RpcResult>>? OnUpdatesFailedToDownload { get; set; }

        #endregion

        #region Hidden Invokers

        /// <summary>
        /// Unlike most invokers, an unset callback here yields Failure(MissingCallback), so
        /// UpdatesFound replies with an encoded error instead of echoing the message.
        /// </summary>
        private Task<RpcResult> InvokeUpdatesFound(UpdateFoundMessage updateInfo)
        {
            // The null-forgiving operator only silences the nullable warning; it adds no runtime
            // check on the Task the callback returns.
            return (OnUpdatesFound?.Invoke(updateInfo) ??
                    RpcResult.Failure(ErrorCode.MissingCallback).AsTask())!;
        }

        /// <summary>
        /// Same rule as InvokeUpdatesFound: with no OnUpdatesDownloaded set, UpdatesDownloaded
        /// returns a MissingCallback error.
        /// </summary>
        private Task<RpcResult> InvokeUpdatesReady(UpdateDownloadedMessage updateInfo)
        {
            return (OnUpdatesDownloaded?.Invoke(updateInfo) ??
                    RpcResult.Failure(ErrorCode.MissingCallback).AsTask())!;
        }

        /// <summary>
        /// From here on an unset callback gives a completed Success, so the client sees success
        /// even though nothing handled the notification.
        /// </summary>
        private Task<RpcResult> InvokeUpdatesInstalled(UpdateInstallResultMessage updateInfo)
        {
            return (OnUpdatesInstalled?.Invoke(updateInfo) ??
                    RpcResult.Success().AsTask())!;
        }

        private Task<RpcResult> InvokeAppShutdownRequired(UpdateInstallResultMessage updateInfo)
        {
            return (OnAppShutdownRequired?.Invoke(updateInfo) ??
                    RpcResult.Success().AsTask())!;
        }

        private Task<RpcResult> InvokeSystemRebootRequired(UpdateInstallResultMessage updateInfo)
        {
            return (OnSystemRebootRequired?.Invoke(updateInfo) ??
                    RpcResult.Success().AsTask())!;
        }

        private Task<RpcResult> InvokeNoUpdatesFound()
        {
            return (OnNoUpdatesFound?.Invoke() ??
                    RpcResult.Success().AsTask())!;
        }

        private Task<RpcResult> InvokeUpdatesFailedToInstall(UpdateInstallResultMessage updateInfo)
        {
            return (OnUpdatesFailedToInstall?.Invoke(updateInfo) ??
                    RpcResult.Success().AsTask())!;
        }

        private Task<RpcResult> InvokeUpdatesFailedToDownload()
        {
            return (OnUpdatesFailedToDownload?.Invoke() ??
                    RpcResult.Success().AsTask())!;
        }

        #endregion

        /// <inheritdoc />
        public ProductIpcServer(RpcSession rpcSession)
            : base(IpcTools.EndpointFromSession(rpcSession.Token))
        {
            // Both fields are set before StartServer runs, so any request the started server
            // handles finds the session and token in place; the base endpoint comes from the same
            // token.
            _session = rpcSession;
            _sessionToken = rpcSession.Token;
            StartServer();
        }

        /// <inheritdoc />
        protected override bool VerifyNewClientConnection(int pid, string clientProcess)
        {
            // Every client pid and process is accepted here; the per-request check in this class
            // is the session token comparison in each handler.
            return true; // Always allow connection
        }

        /// <inheritdoc />
        protected override void BindService(ServiceBinderBase serviceBinder)
        {
            // Registers the nested adapter with this instance as its parent, which is how gRPC
            // calls reach the private handlers below.
            ProductCommunicationService.BindService(serviceBinder,
                new ProductCommunicationServiceServer(this));
        }

        /// <summary>
        /// Decodes the request with the session, checks the token, runs the callback, then replies.
        /// Any exception from decoding, the callback or encoding is caught and turned into a
        /// generic ErrorCode.Error failure, so the specific cause is not sent back.
        /// </summary>
        private async Task<EncryptedResponse> UpdatesFound(EncryptedRequest request)
        {
            try
            {
                var message = DecodeRequest<UpdateFoundMessage>(request, _session);

                // For example, a message whose SessionToken differs from the Guid this server was
                // built with returns InvalidSession here, and OnUpdatesFound is never called.
                if (_sessionToken != message.SessionToken)
                {
                    return EncodeError(RpcResult.Failure(ErrorCode.InvalidSession,
                        "Invalid session token provided."));
                }

                var result = await InvokeUpdatesFound(message);

                if (!result.IsSuccess)
                {
                    return EncodeError(result);
                }

                // The reply is the same object that was passed to the callback, so any field the
                // callback sets on it, such as DownloadAction, is what the client receives.
                return EncodeResponse(message, _session);
            }
            catch (Exception)
            {
                // EncodeError is not used here; the failure is built directly from ErrorCode.Error
                // with no details.
                return MakeEncryptedFailure(ErrorCode.Error);
            }
        }

        private async Task<EncryptedResponse> UpdatesDownloaded(EncryptedRequest request)
        {
            try
            {
                var message = DecodeRequest<UpdateDownloadedMessage>(request, _session);

                if (_sessionToken != message.SessionToken)
                {
                    return EncodeError(RpcResult.Failure(ErrorCode.InvalidSession,
                        "Invalid session token provided."));
                }

                // As with UpdatesFound, an InstallAction the callback sets on this message is
                // returned to the client by EncodeResponse below.
                var result = await InvokeUpdatesReady(message);

                if (!result.IsSuccess)
                {
                    return EncodeError(result);
                }

                return EncodeResponse(message, _session);
            }
            catch (Exception)
            {
                return MakeEncryptedFailure(ErrorCode.Error);
            }
        }

        /// <summary>
        /// Empty-reply handlers differ from the two above: errors become an EmptyResponse through
        /// MakeEmptyFailure or MakeEmptyFromRpcResult, and no message is echoed back.
        /// </summary>
        private async Task<EmptyResponse> NoUpdatesFound(EncryptedRequest request)
        {
            try
            {
                // The decoded message is used only for its SessionToken; the callback takes no
                // arguments.
                var message = DecodeRequest<SimpleServerRequestMessage>(request, _session);

                if (_sessionToken != message.SessionToken)
                {
                    // Unlike EncodeError, only the code is passed, without the details text.
                    return MakeEmptyFailure(ErrorCode.InvalidSession);
                }

                var result = await InvokeNoUpdatesFound();

                // Success and failure results from the callback both go through this mapping, so a
                // callback failure reaches the client as an EmptyResponse, not as an exception.
                return MakeEmptyFromRpcResult(result);
            }
            catch (Exception)
            {
                return MakeEmptyFailure(ErrorCode.Error);
            }
        }

        private async Task<EmptyResponse> AppShutdownRequired(EncryptedRequest request)
        {
            try
            {
                var message = DecodeRequest<UpdateInstallResultMessage>(request, _session);

                if (_sessionToken != message.SessionToken)
                {
                    return MakeEmptyFailure(ErrorCode.InvalidSession);
                }

                var result = await InvokeAppShutdownRequired(message);

                return MakeEmptyFromRpcResult(result);
            }
            catch (Exception)
            {
                return MakeEmptyFailure(ErrorCode.Error);
            }
        }

        private async Task<EmptyResponse> SystemRebootRequired(EncryptedRequest request)
        {
            try
            {
                var message = DecodeRequest<UpdateInstallResultMessage>(request, _session);

                if (_sessionToken != message.SessionToken)
                {
                    return MakeEmptyFailure(ErrorCode.InvalidSession);
                }

                var result = await InvokeSystemRebootRequired(message);

                return MakeEmptyFromRpcResult(result);
            }
            catch (Exception)
            {
                return MakeEmptyFailure(ErrorCode.Error);
            }
        }

        private async Task<EmptyResponse> UpdatesInstalled(EncryptedRequest request)
        {
            try
            {
                var message = DecodeRequest<UpdateInstallResultMessage>(request, _session);

                if (_sessionToken != message.SessionToken)
                {
                    return MakeEmptyFailure(ErrorCode.InvalidSession);
                }

                var result = await InvokeUpdatesInstalled(message);

                return MakeEmptyFromRpcResult(result);
            }
            catch (Exception)
            {
                return MakeEmptyFailure(ErrorCode.Error);
            }
        }

        private async Task<EmptyResponse> UpdatesFailedToInstall(EncryptedRequest request)
        {
            try
            {
                var message = DecodeRequest<UpdateInstallResultMessage>(request, _session);

                if (_sessionToken != message.SessionToken)
                {
                    return MakeEmptyFailure(ErrorCode.InvalidSession);
                }

                var result = await InvokeUpdatesFailedToInstall(message);

                return MakeEmptyFromRpcResult(result);
            }
            catch (Exception)
            {
                return MakeEmptyFailure(ErrorCode.Error);
            }
        }

        private async Task<EmptyResponse> UpdatesFailedToDownload(EncryptedRequest request)
        {
            try
            {
                // Like NoUpdatesFound, the message serves only to carry the SessionToken checked
                // below.
                var message = DecodeRequest<SimpleServerRequestMessage>(request, _session);

                if (_sessionToken != message.SessionToken)
                {
                    return MakeEmptyFailure(ErrorCode.InvalidSession);
                }

                var result = await InvokeUpdatesFailedToDownload();

                return MakeEmptyFromRpcResult(result);
            }
            catch (Exception)
            {
                return MakeEmptyFailure(ErrorCode.Error);
            }
        }

        /// <summary>
        /// Wraps a failed RpcResult as an ErrorMessage holding its code and details, serialises it
        /// to JSON bytes and passes it to _session.EncryptResponse together with the result.
        /// </summary>
        private EncryptedResponse EncodeError(RpcResult rpcResult)
        {
            try
            {
                var errorMessage = new ErrorMessage
                {
                    Code = rpcResult.ErrorCode,
                    Details = rpcResult.ErrorDetails
                };

                return _session.EncryptResponse(errorMessage.ToJsonBytes(), rpcResult);
            }
            catch (Exception)
            {
                // If building or encoding the error throws, the caller still gets a failure
                // carrying the original result, and no exception escapes this method.
                return MakeEncryptedFailure(rpcResult);
            }
        }

        /// <summary>
        /// Each override ignores the ServerCallContext and returns the parent handler's Task
        /// directly, so the handlers never see call metadata or its cancellation token.
        /// </summary>
        private class ProductCommunicationServiceServer
            : ProductCommunicationService.ProductCommunicationServiceBase
        {
            /// <summary>
            /// Parent whose private handlers and callbacks serve every call; as a nested class, the
            /// adapter can reach those private members.
            /// </summary>
            private readonly ProductIpcServer _parent;

            public ProductCommunicationServiceServer(ProductIpcServer parent)
            {
                _parent = parent;
            }

            public override Task<EncryptedResponse> UpdatesFound(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.UpdatesFound(request);
            }

            public override Task<EncryptedResponse> UpdatesDownloaded(EncryptedRequest request,
                ServerCallContext context)
            {
                return _parent.UpdatesDownloaded(request);
            }

            public override Task<EmptyResponse> NoUpdatesFound(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.NoUpdatesFound(request);
            }

            public override Task<EmptyResponse> UpdatesInstalled(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.UpdatesInstalled(request);
            }

            public override Task<EmptyResponse> AppShutdownRequired(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.AppShutdownRequired(request);
            }

            public override Task<EmptyResponse> SystemRebootRequired(EncryptedRequest request, ServerCallContext context)
            {
                return _parent.SystemRebootRequired(request);
            }

            public override Task<EmptyResponse> UpdatesFailedToInstall(EncryptedRequest request,
                ServerCallContext context)
            {
                return _parent.UpdatesFailedToInstall(request);
            }

            public override Task<EmptyResponse> UpdatesFailedToDownload(EncryptedRequest request,
                ServerCallContext context)
            {
                return _parent.UpdatesFailedToDownload(request);
            }
        }
    }
