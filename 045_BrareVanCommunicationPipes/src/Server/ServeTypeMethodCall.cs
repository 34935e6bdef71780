/*
 * Serves requests whose message type is "call". It looks up the implementor registered for the
 * type named in the request's "type" header, runs it under a timeout and returns its JSON result
 * as the response. GetInformation advertises the registered types under the same "call" category,
 * matching the check in IsFit.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Info;

namespace BrareVan.Communication.Pipes.Server;

/// <summary>
/// A 'MethodCall' serving Server, support any type (object) then method call method type which is marker for method calling message type.
/// </summary>
public sealed class ServeTypeMethodCall : IServeRequest<IpcRequest, IpcResponse>, IProvideServerInfo
{
    private readonly ILogger<ServeTypeMethodCall> _logger;
    private readonly Dictionary<TypeInformation, CachedImplementor> _implementors = [];

    public ServeTypeMethodCall(IEnumerable<IServeAny> services, ILogger<ServeTypeMethodCall> logger)
    {
        _implementors.Append(services);
        _logger = logger;
    }

    public TypeSetInformation GetInformation()
    {
        return new TypeSetInformation("call", _implementors.Keys.ToArray());
    }

    public bool IsFit(IpcRequest request)
    {
        return request.MessageType == "call";
    }

    public async Task<IpcResponse> Serve(IpcRequest request, TimeSpan timeout, CancellationToken ct)
    {
        var callTypeName = request.GetHeader("type");
        // A missing header is answered with a server-error response, whereas an unregistered type
        // below throws instead of returning one.
        if (callTypeName == null)
        {
            return IpcResponse.ServerError("Call type name is missing in the request.");
        }

        var callType = TypeInformation.FromString(callTypeName);

        // Find handler.
        if (!_implementors.TryGetValue(callType, out var implementor))
        {
            throw new NotImplementedException($"Type '{callTypeName}' is not implemented by the Server. Make sure '{callTypeName}' implementation is included when constructing the '{nameof(NamedPipeServer)}'.");
        }

        _logger.LogTrace("Handling Pipe Caller (serving) '{TypeName}'", callTypeName);
        // The timeout-bound token source is disposed once the implementor finishes, including when
        // it throws.
        var cts = ct.WithTimeout(timeout);
        using var _ = cts;
        var ret = await implementor.RunAndResultAsJson(request, cts.Token).ConfigureAwait(false);
        _logger.LogTrace("Handling Pipe Caller (finished) '{TypeName}'", callTypeName);

        return ret;
    }
}
