using System.Collections.Concurrent;

namespace LorbeRel.Infrastructure.EventSourcing.Validation;

/// <summary>Holds the event types declared valid; a type added twice stands once.</summary>
public class EventValidator : IEventValidator
{
    private readonly ConcurrentDictionary<Type, bool> _validTypes = new();

    public void AddValidType<T>() => _validTypes.TryAdd(typeof(T), true);
}
