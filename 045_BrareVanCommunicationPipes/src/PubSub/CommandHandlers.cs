/*
 * Routes command payloads that arrive as JSON text to typed handlers, keeping at most one handler
 * per command type. Add wraps each typed handler in a string-taking delegate that deserializes and
 * traces. TryGet returns that wrapper to a dispatcher, and GetTypes reports the registered types.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using BrareVan.Communication.Pipes.Info;
using BrareVan.Communication.Pipes.Trace;

namespace BrareVan.Communication.Pipes.PubSub;

internal sealed class CommandHandlers
{
    private readonly ConcurrentDictionary<TypeInformation, Func<string, CancellationToken, Task>> _commands = new();

    public void Add<T>(Func<T, CancellationToken, Task> handler)
    {
        var commandType = TypeInformation.FromType(typeof(T));
        var typeHash = commandType.GetTypeHash();
        PipeTrace.Log.CommandTargetRegister(typeHash);
        // TryAdd fails when the type is already present, so a second Add for the same T throws
        // instead of replacing the first handler. The register trace is written before that check.
        if (!_commands.TryAdd(
            commandType,
            async (data, ct) =>
            {
                PipeTrace.Log.CommandTargetExecuteStart(typeHash);
                try
                {
                    // Data->JSON->Type->Handler.
                    var command = JsonSerializer.Deserialize<T>(data);
                    // A payload that deserializes to null, such as the JSON literal null, is
                    // dropped without calling the handler, and the finally block still writes the
                    // stop trace.
                    if (command == null)
                    {
                        return;
                    }
                    await handler(command, ct).ConfigureAwait(false);
                }
                finally
                {
                    PipeTrace.Log.CommandTargetExecuteStop(typeHash);
                }
            }))
        {
            throw new InvalidOperationException($"Command handler for {commandType.TypeName} already exists");
        }
    }

    public void Remove<T>()
    {
        var commandType = TypeInformation.FromType(typeof(T));
        PipeTrace.Log.CommandTargetUnregister(commandType.GetTypeHash());
        // Removing a type that was never added does nothing.
        _commands.TryRemove(commandType, out _);
    }

    public TypeInformation[] GetTypes()
    {
        return _commands.Keys.ToArray();
    }

    public Func<string, CancellationToken, Task>? TryGet(TypeInformation eventType)
    {
        if (_commands.TryGetValue(eventType, out var handler))
        {
            return handler;
        }

        return null;
    }
}
