/*
 * Client side of the chaining IPC: requests go over a named pipe on the local machine to a
 * ChainingIpcService. IpcRequest and IpcResponse are translated to and from the generated protobuf
 * messages. ExecuteRequest and ExecuteRequestAsync follow the same path of logging, converting,
 * calling, logging the status code and converting back; the only difference is that one blocks and
 * the other awaits the call. Headers travel as single strings built by HeadersHelper and are split
 * back into key/value pairs on receipt.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using GrpcDotNetNamedPipes;
using Google.Protobuf;
using Grpc.Core;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations.Logging;
using BrareVan.Communication.Ipc.Chaining.Interfaces;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.Ipc.Core.Utils;
using BrareVan.Communication.Ipc.Utilities;
using Melranex.Communication.Grpc.Routing;

namespace BrareVan.Communication.Ipc.Chaining.Transport;

public class GrpcTransportClient : ITransportClient, ITerminal
{
    public GrpcTransportClient(string channel)
    {
        // The pipe channel waits up to 5000 milliseconds to connect, and "." names the local
        // machine.
        var options = new NamedPipeChannelOptions { ConnectionTimeout = 5000 };
        var channelInstance = new NamedPipeChannel(".", channel, options);
        _client = new ChainingIpcService.ChainingIpcServiceClient(channelInstance);
    }

    public  IpcResponse ExecuteRequest(IpcRequest request)
    {
        IpcLogger
            .GetLogger(this)
            .Debug(() => $"Making an IPC request [{request.GetHashCode()}] to {request.Method} with payload:\n{Base64Url.Encode(request.Payload)}");

        IpcLogger.GetLogger(this).Debug(() => $"Firing {nameof(ExecuteRequest)} for [{request.GetHashCode()}].");

        var response = _client.ExecuteRequest(ConvertRequest(request));

        IpcLogger.GetLogger(this).Debug(() => $"Response for [{request.GetHashCode()}] response code: {response.Code}");

        return ConvertResponse(response);
    }
    
    public  async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
    {
        IpcLogger
            .GetLogger(this)
            .Debug(() => $"Making an IPC request [{request.GetHashCode()}] to {request.Method} with payload:\n{Base64Url.Encode(request.Payload)}");

        IpcLogger.GetLogger(this).Debug(() => $"Firing {nameof(ExecuteRequest)} for [{request.GetHashCode()}].");

        var response = await _client.ExecuteRequestAsync(ConvertRequest(request));

        IpcLogger.GetLogger(this).Debug(() => $"Response for [{request.GetHashCode()}] response code: {response.Code}");

        return ConvertResponse(response);
    }

    /// <summary>
    /// The payload bytes are copied into a ByteString, so changing request.Payload afterwards does
    /// not alter the sent message, and each header pair is folded into one string.
    /// </summary>
    private static ChainableIpcRequest ConvertRequest(IpcRequest request) =>
        new()
        {
            Method = request.Method,
            Payload = ByteString.CopyFrom(request.Payload),
            Headers =
            {
                request.Headers.Select(HeadersHelper.AssembleHeader)
            }
        };

    private static IpcResponse ConvertResponse(ChainableIpcResponse grpcResponse)
    {
        var response = new IpcResponse
        {
            ErrorCode = (ErrorCode)grpcResponse.Code,
            Response = grpcResponse.Payload.ToByteArray()
        };

        foreach (var headerString in grpcResponse.Headers)
        {
            var isSuccessful = HeadersHelper.TrySplitHeader(headerString, out string key, out string? value);

            // A header that fails to split is still added when it has a key, and the warning is
            // its only trace. Entries with an empty key are dropped without any log.
            if (!isSuccessful && !string.IsNullOrEmpty(key))
            {
                IpcLogger
                    .GetLogger(typeof(GrpcTransportClient))
                    .Warning(() => "Invalid header provided: `" + key + "`.");
            }

            if (!string.IsNullOrEmpty(key))
            {
                response.Headers.Add(key, value);
            }
        }

        return response;
    }

    private readonly ChainingIpcService.ChainingIpcServiceClient _client;
}
