/*
 * Holds event payloads waiting to be sent in a thread-safe first-in, first-out queue. Callers
 * enqueue, TakePending drains everything queued so far into an array, and Requeue puts a failed
 * batch back.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using BrareVan.BrazeWrapper.Models.Abstract;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Events;

internal sealed class EventBatcher
{
    private readonly ConcurrentQueue<BaseEventPayload> _pending = new();

    public void Enqueue(BaseEventPayload payload) => _pending.Enqueue(payload);

    public BaseEventPayload[] TakePending()
    {
        var list = new List<BaseEventPayload>(_pending.Count);
        while (_pending.TryDequeue(out var item))
        {
            list.Add(item);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Returned events go to the back, behind anything queued in the meantime.
    /// </summary>
    public void Requeue(BaseEventPayload[] events)
    {
        foreach (var payload in events)
        {
            _pending.Enqueue(payload);
        }
    }

    public void Clear() => _pending.Clear();
}
