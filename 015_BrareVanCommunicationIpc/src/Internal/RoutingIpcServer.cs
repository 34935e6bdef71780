/*
 * A routing-side IPC server that starts listening as soon as it is constructed. Each
 * RoutableIpcRequest goes to whatever delegate is in OnExecuteRequest, and the server answers
 * IncorrectOperation when none is set. It also keeps a table of RpcSession objects keyed by their
 * Guid token, and every session method takes _lock. The byte[] overloads turn the token into a
 * Guid and call the Guid overloads while still holding the lock, which works because a C# lock can
 * be re-entered by the thread that holds it. Every client process is accepted.
 */
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Threading.Tasks;
using GrpcDotNetNamedPipes;
using Grpc.Core;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.Ipc.Core.Utils;
using BrareVan.Communication.Ipc.Utilities;
using Melranex.Communication.Grpc.Routing;

namespace BrareVan.Communication.Ipc.Internal
{
    internal class RoutingIpcServer : IpcServerBase
    {
        private static Task<RoutableIpcResponse> FailTask(ErrorCode errorCode) =>
            Task.FromResult(Fail(errorCode));

        /// <summary>
        /// Guards Sessions across all session methods, which may be called from concurrent request
        /// handlers.
        /// </summary>
        private readonly object _lock = new object();

        public RoutingIpcServer(string channel)
            : base(channel)
        {
            // Because listening starts here, calls that arrive before OnExecuteRequest is assigned
            // get the IncorrectOperation fallback.
            base.StartServer();
        }

        public Func<RoutableIpcRequest, Task<RoutableIpcResponse>>? OnExecuteRequest { get; set; }

        private Task<RoutableIpcResponse> InvokeExecuteRequest(RoutableIpcRequest request)
        {
            // The null-coalescing fallback also covers a delegate that is set but returns null
            // instead of a task.
            return OnExecuteRequest?.Invoke(request) ?? FailTask(ErrorCode.IncorrectOperation);
        }

        protected override void BindService(ServiceBinderBase serviceBinder)
        {
            Melranex.Communication.Grpc.Routing.RoutingIpcService.BindService(serviceBinder, new GrpcRoutingIpcServer(this));
        }

        protected override bool VerifyNewClientConnection(int pid, string? clientProcess)
        {
            return true;
        }

        private Task<RoutableIpcResponse> ExecuteRequest(RoutableIpcRequest request, ServerCallContext _)
        {
            return InvokeExecuteRequest(request);
        }

        /// <summary>
        /// The new session is stored under session.Token, the same Guid that GetSession,
        /// IsSessionValid and RemoveSession look up.
        /// </summary>
        public RpcSession CreateNewSession(byte[] clientPublicKey) 
        {
            lock (_lock)
            {
                var session = RpcSession.Create(clientPublicKey);
                Sessions.Add(session.Token, session);
                return session;
            }
        }

        public RpcSession? GetSession(byte[] sessionToken)
        {
            lock (_lock)
            {
                // new Guid(byte[]) needs exactly 16 bytes and throws ArgumentException otherwise,
                // so a malformed token throws here instead of returning null.
                Guid sessionId = new Guid(sessionToken);
                return GetSession(sessionId);
            }
        }

        public RpcSession? GetSession(Guid sessionId)
        {
            lock (_lock)
            {
                // An unknown id yields null rather than an exception.
                return Sessions.TryGetValue(sessionId, out var session)
                ? session
                : default;
            }
        }

        public void RemoveSession(byte[] sessionToken)
        {
            lock (_lock)
            {
                Guid sessionId = new Guid(sessionToken);
                RemoveSession(sessionId);
            }
        }

        public void RemoveSession(Guid sessionId)
        {
            lock (_lock)
            {
                // Removing an id that is not present does nothing.
                if (Sessions.ContainsKey(sessionId))
                {
                    Sessions.Remove(sessionId);
                }
            }
        }

        public void ClearAllSessions()
        {
            lock (_lock)
            {
                Sessions.Clear();
            }
        }

        public bool IsSessionValid(byte[] sessionToken)
        {
            lock (_lock)
            {
                Guid sessionId = new Guid(sessionToken);
                return IsSessionValid(sessionId);
            }
        }

        public bool IsSessionValid(Guid sessionId)
        {
            lock (_lock)
            {
                return Sessions.ContainsKey(sessionId);
            }
        }

        /// <summary>
        /// Only the code is set, so the reply payload stays empty.
        /// </summary>
        private static RoutableIpcResponse Fail(ErrorCode errorCode) =>
            new()
            {
                Code = (int)errorCode,
            };
        
        /// <summary>
        /// The type gRPC actually binds; it forwards every call to the parent's private
        /// ExecuteRequest, which ignores the call context.
        /// </summary>
        private class GrpcRoutingIpcServer : Melranex.Communication.Grpc.Routing.RoutingIpcService.RoutingIpcServiceBase
        {
            private readonly RoutingIpcServer _parent;

            public GrpcRoutingIpcServer(RoutingIpcServer parent)
            {
                _parent = parent;
            }

            public override Task<RoutableIpcResponse> ExecuteRequest(RoutableIpcRequest request, ServerCallContext context)
            {
                return _parent.ExecuteRequest(request, context);
            }
        }
    }
}
