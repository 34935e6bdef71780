/*
 * Keeps a list of async handlers for each event key and fires them without the caller waiting. The
 * first Subscribe for a key fixes whether its handlers run in order or concurrently. Each failure
 * is logged, so one faulty handler neither stops the others nor reaches the caller.
 */
using Microsoft.Extensions.Logging;
using System.Collections;
using System.Collections.Concurrent;

namespace BrareVan.LorbeRel.Infrastructure.States.States.Events;

internal sealed class EventHandlers
{
    private readonly ConcurrentDictionary<string, TypeHandler> _eventHandlers = [];

    public void Subscribe(
        string key,
        Func<string, Task> handler,
        ILogger logger,
        bool runInParallel = false)
    {
        // If another thread adds the key between TryGetValue and TryAdd, the call repeats and
        // finds that thread's entry, whose run mode then applies.
        if (!_eventHandlers.TryGetValue(key, out var handlers))
        {
            handlers = BuildTypeBasedHandler(logger, runInParallel);
            if (!_eventHandlers.TryAdd(key, handlers))
            {
                Subscribe(key, handler, logger, runInParallel: false); // try to subscribe again
                return;
            }
        }
        _ = handlers.Add(handler);
    }

    /// <summary>
    /// Unknown keys are ignored, and a key stays in the dictionary after its last handler is
    /// removed.
    /// </summary>
    public void Unsubscribe(string key, Func<string, Task> handler)
    {
        if (_eventHandlers.TryGetValue(key, out var handlers))
        {
            handlers.Remove(handler);
        }
    }

    public void InvokeChange(string key)
    {
        if (_eventHandlers.TryGetValue(key, out var handlers))
        {
            handlers.ExecuteNoWait(key);
        }
    }

    /// <summary>
    /// The lambda is converted to Action, so it runs as async void, and the outer catch keeps
    /// exceptions from escaping it.
    /// </summary>
    private static TypeHandler BuildTypeBasedHandler(ILogger logger, bool runInParallel = false) => new(
        async (key, eventUntyped) =>
        {
            try
            {
                Func<string, Task>[] handlers;
                // The snapshot is copied under SyncRoot, so an Add or Remove during a run does not
                // change the handlers being invoked.
                lock (eventUntyped.SyncRoot)
                {
                    handlers = eventUntyped.Cast<Func<string, Task>>().ToArray();
                }
                if (runInParallel)
                {
                    await RunInParallel(handlers, key, logger);
                }
                else
                {
                    await RunSequentially(handlers, key, logger);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Event '{EventKey}' failed executing, faulty handler", key);
            }
        });

    private static async Task RunSequentially(Func<string, Task>[] handlers, string key, ILogger logger)
    {
        foreach (var func in handlers)
        {
            try
            {
                await func(key).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Event '{EventKey}' failed executing, faulty handler", key);
            }
        }
    }

    private static async Task RunInParallel(Func<string, Task>[] handlers, string key, ILogger logger)
    {
        // Each handler has its own try/catch, so Task.WhenAll waits for all of them and does not
        // fault.
        await Task.WhenAll(Array.ConvertAll(handlers, async func =>
        {
            try
            {
                await func(key).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Event '{EventKey}' failed executing, faulty handler", key);
            }
        })).ConfigureAwait(false);
    }
}

/// <summary>
/// As a readonly struct holding a reference to a synchronized ArrayList, every copy read from the
/// dictionary shares the same list.
/// </summary>
internal readonly struct TypeHandler
{
    private readonly ArrayList _handlers;
    private readonly Action<string, ArrayList> _adapterCall;

    public TypeHandler(Action<string, ArrayList> adapterCall)
    {
        _handlers = ArrayList.Synchronized([]);
        _adapterCall = adapterCall;
    }

    public int Add(Func<string, Task> handler) => _handlers.Add(handler);

    public void Remove(Func<string, Task> handler) => _handlers.Remove(handler);

    public void ExecuteNoWait(string featureKey) => _adapterCall(featureKey, _handlers);
}
