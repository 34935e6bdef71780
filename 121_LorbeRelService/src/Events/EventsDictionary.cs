/*
 * Keeps, per event type, only the most recent JSON payloads up to a fixed cap, plus an unbounded
 * thread-safe queue of unprocessed payloads. The per-type dictionary is not synchronized, so
 * callers must serialize Add and GetEvents. The queue needs no outside locking.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using LorbeRel.Shared;

namespace LorbeRel.Service.Events;

public class EventsDictionary
{
    private readonly uint _maxSameTypeEvents;
    private readonly Dictionary<string, List<string>> _dictionary;
    private readonly ConcurrentQueue<string> _unprocessedEvents;

    public EventsDictionary(uint maxSameTypeEvents)
    {
        _maxSameTypeEvents = maxSameTypeEvents;
        _dictionary = new Dictionary<string, List<string>>();
        _unprocessedEvents = new ConcurrentQueue<string>();
    }

    public void Add(string eventType, string eventJson)
    {
        if (_dictionary.TryGetValue(eventType, out var value))
        {
            value.Add(eventJson);
            // The cap check runs after the append. With a cap of 6, the seventh event makes the
            // count 7 and the oldest entry at index 0 is dropped, leaving 6.
            PopItemIfLimitReached(value);
        }
        else
        {
            value = [eventJson];
            _dictionary.Add(eventType, value);
        }
    }

    public string[] GetEvents(string eventType)
    {
        // An unknown type yields an empty array rather than null.
        return _dictionary.TryGetValue(eventType, out var list) ? list.SafeToArray() : [];
    }

    public void AddUnprocessedEvent(string eventJson)
    {
        _unprocessedEvents.Enqueue(eventJson);
    }

    public void ClearUnprocessedEvents()
    {
        _unprocessedEvents.Clear();
    }

    public string[] GetUnprocessedEvents()
    {
        return _unprocessedEvents.ToArray();
    }

    private void PopItemIfLimitReached(List<string> valueList)
    {
        if (valueList.Count > _maxSameTypeEvents)
        {
            valueList.RemoveAt(0);
        }
    }
}
