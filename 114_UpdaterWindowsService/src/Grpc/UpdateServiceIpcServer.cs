using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using Melranex.Communication.Grpc;
using Melranex.Communication.Ipc.Grpc;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Abstract;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Liberation.OS.InstalledProducts;

namespace UpdaterWindowsService.Grpc
{
    public class ProductSessionExpiredArgs(string productName, RpcSession session) : EventArgs
    {
        public string ProductName { get; } = productName;

        public RpcSession Session { get; } = session;
    }

    public interface IUpdateServiceIpcServer
    {
        Func<RpcSession, GetLatestReleaseMessage, Task<RpcResult<GetLatestReleaseResponse>>>? OnGetLatestRelease { get; set; }

        Func<RpcSession, ProductRegistrationMessageV3, Task<RpcResult>>? OnRegisterProduct { get; set; }

        Func<RpcSession, CheckForProductUpdatesMessage, Task<RpcResult>>? OnCheckForProductUpdates { get; set; }

        Func<RpcSession, SimpleProductRequestMessage, Task<RpcResult>>? OnProductHeartbeat { get; set; }

        event EventHandler<ProductSessionExpiredArgs>? SessionExpired;
    }

    /// <summary>
    /// The updater's endpoint: hands out a session per key exchange, opens each request with its
    /// session and passes it on. A session that registered a product and then stays silent for longer
    /// than SessionTimeout expires.
    /// </summary>
    public class UpdateServiceIpcServer : IpcServerBase, IUpdateServiceIpcServer, IDisposable
    {
        public static readonly TimeSpan SessionTimeout = TimeSpan.FromMinutes(2);

        private readonly IProcessCache _processCache;
        private readonly ConcurrentDictionary<Guid, (string Product, DateTime LastSeen)> _registrations = new();
        private readonly Timer _expiryTimer;

        public UpdateServiceIpcServer(string channel, IProcessCache processCache) : base(channel)
        {
            _processCache = processCache;
            _expiryTimer = new Timer(_ => ExpireSilentSessions(), null, SessionTimeout / 4, SessionTimeout / 4);
            StartServer();
        }

        public Func<RpcSession, GetLatestReleaseMessage, Task<RpcResult<GetLatestReleaseResponse>>>? OnGetLatestRelease { get; set; }

        public Func<RpcSession, ProductRegistrationMessageV3, Task<RpcResult>>? OnRegisterProduct { get; set; }

        public Func<RpcSession, CheckForProductUpdatesMessage, Task<RpcResult>>? OnCheckForProductUpdates { get; set; }

        public Func<RpcSession, SimpleProductRequestMessage, Task<RpcResult>>? OnProductHeartbeat { get; set; }

        public event EventHandler<ProductSessionExpiredArgs>? SessionExpired;

        protected override bool VerifyNewClientConnection(int pid, string? clientProcess) =>
            _processCache.IsProcessSupported(pid, clientProcess ?? string.Empty);

        protected override void BindService(ServiceBinderBase serviceBinder) =>
            UpdaterService.BindService(serviceBinder, new Service(this));

        private void ExpireSilentSessions()
        {
            foreach (var (token, registration) in _registrations.Where(r => DateTime.UtcNow - r.Value.LastSeen > SessionTimeout))
            {
                RpcSession? session;
                lock (Sessions)
                {
                    Sessions.Remove(token, out session);
                }

                if (_registrations.TryRemove(token, out _) && session != null)
                {
                    SessionExpired?.Invoke(this, new ProductSessionExpiredArgs(registration.Product, session));
                }
            }
        }

        private RpcSession? FindSession(ByteString token)
        {
            lock (Sessions)
            {
                return Sessions.TryGetValue(new Guid(token.ToByteArray()), out var session) ? session : null;
            }
        }

        private async Task<EmptyResponse> Handle<T>(EncryptedRequest request, Func<RpcSession, T, Task<RpcResult>>? handler, bool registers)
            where T : JsonMessage
        {
            var session = FindSession(request.SessionToken);
            if (session == null)
            {
                return MakeEmptyFailure(ErrorCode.SessionNotFound);
            }

            try
            {
                var message = DecodeRequest<T>(request, session);
                if (handler == null)
                {
                    return MakeEmptyFailure(ErrorCode.MissingCallback);
                }

                var result = await handler(session, message);
                var name = (message as ProductRegistrationMessageV3)?.Name ?? (message as SimpleProductRequestMessage)?.Name;
                if (result.IsSuccess && name != null && (registers || _registrations.ContainsKey(session.Token)))
                {
                    _registrations[session.Token] = (name, DateTime.UtcNow);
                }

                return MakeEmptyFromRpcResult(result);
            }
            catch (Exception)
            {
                return MakeEmptyFailure(ErrorCode.Error);
            }
        }

        public new void Dispose()
        {
            _expiryTimer.Dispose();
            base.Dispose();
        }

        private class Service(UpdateServiceIpcServer parent) : UpdaterService.UpdaterServiceBase
        {
            public override Task<ECDHPublicKeyResponse> ExchangeSessionKeys(ECDHPublicKeyRequest request, ServerCallContext context)
            {
                var session = RpcSession.Create(request.PublicKey.ToByteArray());
                lock (parent.Sessions)
                {
                    parent.Sessions.Add(session.Token, session);
                }

                return Task.FromResult(new ECDHPublicKeyResponse
                {
                    Success = true,
                    ServerPublicKey = ByteString.CopyFrom(session.PublicKey),
                    SessionToken = ByteString.CopyFrom(session.Token.ToByteArray()),
                });
            }

            public override async Task<EncryptedResponse> GetLatestRelease(EncryptedRequest request, ServerCallContext context)
            {
                var session = parent.FindSession(request.SessionToken);
                if (session == null)
                {
                    return MakeEncryptedFailure(ErrorCode.SessionNotFound);
                }

                try
                {
                    var message = DecodeRequest<GetLatestReleaseMessage>(request, session);
                    if (parent.OnGetLatestRelease == null)
                    {
                        return MakeEncryptedFailure(ErrorCode.MissingCallback);
                    }

                    var result = await parent.OnGetLatestRelease(session, message);
                    return result.IsSuccess ? EncodeResponse(result.Value!, session) : MakeEncryptedFailure(result.ErrorCode);
                }
                catch (Exception)
                {
                    return MakeEncryptedFailure(ErrorCode.Error);
                }
            }

            public override Task<EmptyResponse> RegisterProduct(EncryptedRequest request, ServerCallContext context) =>
                parent.Handle(request, parent.OnRegisterProduct, true);

            public override Task<EmptyResponse> CheckForProductUpdates(EncryptedRequest request, ServerCallContext context) =>
                parent.Handle(request, parent.OnCheckForProductUpdates, false);

            public override Task<EmptyResponse> ProductHeartbeat(EncryptedRequest request, ServerCallContext context) =>
                parent.Handle(request, parent.OnProductHeartbeat, false);

            public override Task<ServiceCapabilitiesResponse> GetServiceCapabilities(EmptyRequest request, ServerCallContext context) =>
                Task.FromResult(new ServiceCapabilitiesResponse
                {
                    Version = Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? string.Empty,
                    InteractiveUpdate = true,
                    BackgroundUpdate = true,
                    SilentUpdate = true,
                    PostponeTillReboot = true,
                });
        }
    }
}
