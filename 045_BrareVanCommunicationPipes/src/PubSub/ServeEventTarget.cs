/*
 * Server side of events. It keeps subscribers per event type, accepts requests whose MessageType
 * is "event", and lists its types under "event". Unlike the command and query targets, Serve
 * replies Ok as soon as subscribers are found and starts them in the background. The sender
 * therefore learns only that the event was taken, not whether the handlers succeeded. Unsubscribe
 * removes a given delegate, not every handler of a type, and the token-less signature has its own
 * add and remove paths.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.Trace;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.PubSub;

public sealed class ServeEventTarget : IEventTarget, IServeRequest<IpcRequest, IpcResponse>, IProvideServerInfo
{
    private readonly EventHandlers _events;
    private readonly ILogger<ServeEventTarget> _logger;

    public ServeEventTarget(ILogger<ServeEventTarget> logger)
    {
        _events = new EventHandlers();
        _logger = logger;
    }

    [Obsolete("use overload with cancellation token")]
    public void Subscribe<T>(Func<T, Task> handler)
    {
        // Checked the same way as the token-aware overload, but stored through AddObsolete.
        PubSubTypeValidator.ThrowWhenTypeIsNotJsonSerializable(typeof(T));
        _logger.LogDebug("Event '{TypeName}' was registered", typeof(T).Name);
        _events.AddObsolete(handler);
    }

    public void Subscribe<T>(Func<T, CancellationToken, Task> handler)
    {
        PubSubTypeValidator.ThrowWhenTypeIsNotJsonSerializable(typeof(T));
        _logger.LogDebug("Event '{TypeName}' was registered", typeof(T).Name);
        _events.Add(handler);
    }

    [Obsolete("use overload with cancellation token")]
    public void Unsubscribe<T>(Func<T, Task> handler)
    {
        _logger.LogDebug("Event '{TypeName}' was deregistered", typeof(T).Name);
        _events.RemoveObsolete(handler);
    }
    
    public void Unsubscribe<T>(Func<T, CancellationToken, Task> handler)
    {
        _logger.LogDebug("Event '{TypeName}' was deregistered", typeof(T).Name);
        _events.Remove(handler);
    }

    public bool IsFit(IpcRequest request)
    {
        return request.MessageType == "event";
    }

    public async Task<IpcResponse> Serve(IpcRequest request, TimeSpan timeout, CancellationToken ct)
    {
        var typeHash = request.GetTypeHash();
        PipeTrace.Log.EventTargetServeStart(typeHash, request.Id);

        var typeName = request.GetHeader("type");
        if (typeName is null)
        {
            // Stop events in this class carry no result code, unlike the command and query
            // targets.
            PipeTrace.Log.EventTargetServeStop(request.Id, typeHash);
            return IpcResponse.ServerError("Event type name is missing in the request.");
        }

        var eventType = TypeInformation.FromString(typeName);
        var handlers = _events.TryGet(eventType);
        if (handlers is null)
        {
            _logger.LogTrace("Event '{TypeName}' handler is missing. Make sure Subscribe is called", eventType.TypeName);
            PipeTrace.Log.EventTargetServeStop(request.Id, typeHash);
            // An event type with no subscribers is answered with Nop.
            return IpcResponse.Nop;
        }

        _logger.LogDebug("Handling Event (serving) (no wait) '{EventType}'", eventType.TypeName);
        // Not awaited. ExecuteNoWait is async void, so Serve returns Ok while the handlers may
        // still run, and their failures never reach the response.
        ExecuteNoWait(handlers, eventType, request, timeout, ct);

        PipeTrace.Log.EventTargetServeStop(request.Id, typeHash);
        return IpcResponse.Ok();
    }

    /// <summary>
    /// Runs every subscriber under one timeout-limited token and waits for all of them. Each
    /// handler's exception is caught and logged on its own, so one failing subscriber does not stop
    /// the others. The token source lives until WhenAll completes.
    /// </summary>
    private async void ExecuteNoWait(EventHandlerList handlers, TypeInformation eventType, IpcRequest request, TimeSpan timeout, CancellationToken ct)
    {
        var typeHash = eventType.GetTypeHash();
        PipeTrace.Log.EventTargetExecuteStart(typeHash);
        try
        {
            using var cts = ct.WithTimeout(timeout);
            // ToArray starts all the handler tasks before WhenAll waits on them. For example,
            // three subscribers give three tasks that are awaited together, not one after another.
            await Task.WhenAll(handlers.All
                    .Select(async handler =>
                    {
                        try
                        {
                            await handler(request.Body, cts.Token)
                                .ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            PipeTrace.Log.EventTargetExecuteError(typeHash, ex.GetTypeHash());
                            _logger.LogError(ex, "Event '{TypeName}' failed executing, faulty handler", eventType.TypeName);
                        }
                    })
                    .ToArray())
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            PipeTrace.Log.EventTargetExecuteStop(typeHash, ex.GetTypeHash());
        }
        finally
        {
            PipeTrace.Log.EventTargetExecuteStop(typeHash, 0);
        }
    }

    public TypeSetInformation GetInformation()
    {
        return new TypeSetInformation("event", _events.GetTypes());
    }
}
