using System.Collections.Concurrent;
using System.Text.Json;
using BrareVan.Communication.Pipes.Cancellation;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes.PubSub;

internal sealed class EventHandlerList
{
    /// <summary>
    /// Keyed by the caller's delegate, so the same delegate can be removed later; adding it twice
    /// returns false.
    /// </summary>
    private readonly ConcurrentDictionary<Delegate, Func<string, CancellationToken, Task>> _handlers = new();

    internal bool IsEmpty => _handlers.IsEmpty;
    internal ICollection<Func<string, CancellationToken, Task>> All => _handlers.Values;

    public bool TryAdd<T>(Func<T, CancellationToken, Task> handler)
    {
        return _handlers.TryAdd(handler, async (messageJson, ct) =>
        {
            // Incoming context is message data as json, so it has to be deserialized to type T to execute handler.
            var command = JsonSerializer.Deserialize<T>(messageJson);

            if (command == null)
            {
                // A JSON null payload is an error here, unlike command handlers which silently
                // skip it.
                throw new PipeNullJsonException($"Event '{typeof(T).GetReadableName()}' failed executing, deserialized json is null.");
            }

            await handler(command, ct).ConfigureAwait(false);
        });
    }

    public bool TryAddObsolete<T>(Func<T, Task> handler)
    {
        // Cancellation token is ignored because the handler takes none.
        return _handlers.TryAdd(handler, async (messageJson, _) =>
        {
            // Incoming context is message data as json, so it has to be deserialized to type T to execute handler.
            var command = JsonSerializer.Deserialize<T>(messageJson);

            if (command == null)
            {
                throw new PipeNullJsonException($"Event '{typeof(T).GetReadableName()}' failed executing, deserialized json is null.");
            }

            await handler(command).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Works only with the same delegate instance that was added, not with an equal lambda.
    /// </summary>
    public bool TryRemove<T>(Func<T, CancellationToken, Task> handler)
    {
        return _handlers.TryRemove(handler, out _);
    }

    public bool TryRemoveObsolete<T>(Func<T, Task> handler)
    {
        return _handlers.TryRemove(handler, out _);
    }
}
