/*
 * Server side of commands. It holds one handler per command type, accepts only requests whose
 * MessageType is "command", and reports its registered types under the "command" kind through
 * GetInformation. Serve reads the "type" header, finds the handler, awaits it with a
 * timeout-limited token and maps the outcome to an IpcResponse. Each path sends its own trace stop
 * code: -1 for a missing header, -2 for no handler, the exception's type hash on failure and 0 on
 * success.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.PubSub;

public sealed class ServeCommandTarget : ICommandTarget, IServeRequest<IpcRequest, IpcResponse>, IProvideServerInfo
{
    private readonly CommandHandlers _commands;
    private readonly ILogger<ServeCommandTarget> _logger;

    public ServeCommandTarget(ILogger<ServeCommandTarget> logger)
    {
        _commands = new CommandHandlers();
        _logger = logger;
    }

    [Obsolete("use overload with cancellation token")]
    public void Add<T>(Func<T, Task> handler)
    {
        // Adapts the old signature by dropping the token, so handlers added this way never see the
        // timeout.
        Add<T>((cmd, _) => handler(cmd));
    }

    public void Add<T>(Func<T, CancellationToken, Task> handler)
    {
        // Types that fail PubSubTypeValidator throw here, before anything is stored, so the
        // handler stays unregistered.
        PubSubTypeValidator.ThrowWhenTypeIsNotJsonSerializable(typeof(T));
        _logger.LogDebug("Command '{TypeName}' was registered", typeof(T).Name);
        _commands.Add(handler);
    }

    public void Remove<Command>()
    {
        _logger.LogDebug("Command '{TypeName}' was deregistered", typeof(Command).Name);
        _commands.Remove<Command>();
    }

    public bool IsFit(IpcRequest request)
    {
        return request.MessageType == "command";
    }

    public async Task<IpcResponse> Serve(IpcRequest request, TimeSpan timeout, CancellationToken ct)
    {
        var hash = request.GetTypeHash();
        PipeTrace.Log.CommandTargetServeStart(hash, request.Id);

        var typeName = request.GetHeader("type");
        if (typeName is null)
        {
            PipeTrace.Log.CommandTargetServeStop(request.Id, hash, result: -1);
            return IpcResponse.ServerError("Command type name is missing in the request.");
        }

        var commandType = TypeInformation.FromString(typeName);
        var handler = _commands.TryGet(commandType);
        if (handler is null)
        {
            _logger.LogTrace("Command '{TypeName}' handler is missing. Make sure 'Add' is called", commandType.TypeName);
            PipeTrace.Log.CommandTargetServeStop(request.Id, hash, result: -2);
            // An unknown command type is answered with IpcResponse.Nop and not with a server
            // error.
            return IpcResponse.Nop;
        }

        _logger.LogDebug("Handling Command (serving) '{CommandType}'", commandType.TypeName);
        try
        {
            // The handler gets the raw request body and the token from WithTimeout. The token
            // source is disposed when the handler completes or throws.
            using var cts = ct.WithTimeout(timeout);
            await handler(request.Body, cts.Token)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            PipeTrace.Log.CommandTargetServeStop(request.Id, hash, result: ex.GetTypeHash());
            // Any exception from the handler, cancellation included, becomes a ServerError
            // response and does not propagate out of Serve.
            return IpcResponse.ServerError(ex);
        }
        _logger.LogDebug("Handling Command (finished) '{CommandType}'", commandType.TypeName);

        PipeTrace.Log.CommandTargetServeStop(request.Id, hash, result: 0);
        return IpcResponse.Ok();
    }

    public TypeSetInformation GetInformation()
    {
        return new TypeSetInformation("command", _commands.GetTypes());
    }
}
