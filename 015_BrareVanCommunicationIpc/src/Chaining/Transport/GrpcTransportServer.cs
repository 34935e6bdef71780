/*
 * Server side of the chaining IPC: it hosts a ChainingIpcService on a named channel and forwards
 * each call to whichever ITerminal was set last through Chain or Terminate. The nested GrpcServer
 * is what gRPC binds, and it only relays to OnExecuteRequest. That method converts the protobuf
 * request, awaits the terminal and converts the result back. Failures never leave as gRPC errors:
 * a missing terminal, a client exception or any other exception each come back as a normal
 * response carrying an error code. Every connecting client process is accepted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;
using Google.Protobuf;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations.Logging;
using BrareVan.Communication.Ipc.Chaining.Interfaces;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.Ipc.Utilities;
using Melranex.Communication.Grpc.Routing;

namespace BrareVan.Communication.Ipc.Chaining.Transport;

public class GrpcTransportServer : IpcServerBase, ITransportServer
{
    /// <summary>
    /// A thin adapter, because gRPC binds an instance of the generated base class and cannot bind
    /// this server type directly.
    /// </summary>
    private class GrpcServer : ChainingIpcService.ChainingIpcServiceBase
    {
        private readonly GrpcTransportServer _parent;
        public GrpcServer(GrpcTransportServer parent)
        {
            _parent = parent;
        }

        public override Task<ChainableIpcResponse> ExecuteRequest(ChainableIpcRequest request, ServerCallContext context) =>
            _parent.OnExecuteRequest(request, context);
    }

    /// <summary>
    /// Stays null until Chain or Terminate runs, and requests arriving before then get
    /// NotConfigured; each call to either method replaces the previous value.
    /// </summary>
    private ITerminal? _terminal;

    public GrpcTransportServer(string channel)
        : base(channel)
    {
    }

    public GrpcTransportServer(string channel, int threadPoolSize)
        : base(channel)
    {
        ThreadPoolSize = threadPoolSize;
    }

    /// <summary>
    /// Returns this, so construction and start fit in one expression.
    /// </summary>
    public GrpcTransportServer Start()
    {
        base.StartServer();
        return this;
    }
    
    protected override void BindService(ServiceBinderBase serviceBinder)
    {
        ChainingIpcService.BindService(serviceBinder, new GrpcServer(this));
    }

    /// <summary>
    /// Every client is accepted, whatever its pid or process name.
    /// </summary>
    protected override bool VerifyNewClientConnection(int pid, string? clientProcess)
    {
        return true;
    }

    /// <summary>
    /// Stores the interceptor as the terminal and returns it, so the caller can keep building the
    /// chain from the newly attached link.
    /// </summary>
    public IServerInterceptor Chain(IServerInterceptor interceptor)
    {
        _terminal = interceptor;
        return interceptor;
    }

    /// <summary>
    /// Writes the same slot as Chain: whichever of the two ran last decides where requests go.
    /// </summary>
    public void Terminate(IServer terminal)
    {
        _terminal = terminal;
    }

    private async Task<ChainableIpcResponse> OnExecuteRequest(ChainableIpcRequest grpcRequest, ServerCallContext _)
    {
        if (_terminal == null)
        {
            return MakeFailureResponse(ErrorCode.NotConfigured);
        }

        try
        {
            var request = ConvertRequest(grpcRequest);
            var response = await _terminal.ExecuteRequestAsync(request);
            return ConvertResponse(response);
        }
        catch (MelranexClientGrpcException exception)
        {
            IpcLogger
                .GetLogger(typeof(GrpcTransportClient))
                .Error(() => $"Error while handling request: `{grpcRequest.Method}`, error code {exception.Code}.", exception);

            return MakeFailureResponse(exception.Code, exception.Message);
        }
        catch (Exception exception)
        {
            IpcLogger
                .GetLogger(typeof(GrpcTransportClient))
                .Error(() => "Error while handling request: `" + grpcRequest.Method + "`.", exception);

            return MakeFailureResponse(ErrorCode.UnknownError);
        }
    }
    
    
    private static IpcRequest ConvertRequest(ChainableIpcRequest grpcRequest)
    {
            IpcRequest request = new()
            {
                Method = grpcRequest.Method,
                Payload = grpcRequest.Payload.ToByteArray(),
            };
            // Headers are parsed by the same rules as in the client: a key with an unsplittable
            // value is warned about but kept, and an empty key is skipped.
            foreach (var headerString in grpcRequest.Headers)
            {
                var isSuccessful = HeadersHelper.TrySplitHeader(headerString, out string key, out string? value);

                if (!isSuccessful && !string.IsNullOrEmpty(key))
                {
                    IpcLogger
                        .GetLogger(typeof(GrpcTransportClient))
                        .Warning(() => "Invalid header provided: `" + key + "`.");
                }

                if (!string.IsNullOrEmpty(key))
                {
                    request.Headers.Add(key, value);
                }
            }

        return request;
    }
    
    private static ChainableIpcResponse ConvertResponse(IpcResponse response) =>
            new()
            {
                Code = (int)response.ErrorCode,
                Payload = ByteString.CopyFrom(response.Response),
                Headers =
                {
                    response.Headers.Select(HeadersHelper.AssembleHeader)
                }
            };

    /// <summary>
    /// Only the code is set, so the reply carries an empty payload and no headers.
    /// </summary>
    private static ChainableIpcResponse MakeFailureResponse(ErrorCode errorCode) =>
        new()
        {
            Code = (int)errorCode,
        };
    
    private static ChainableIpcResponse MakeFailureResponse(ErrorCode errorCode, string error) =>
        new()
        {
            Code = (int)errorCode,
            Payload = ByteString.CopyFromUtf8(error)
        };
}
