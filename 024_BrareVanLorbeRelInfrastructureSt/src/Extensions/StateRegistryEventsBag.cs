/*
 * Disposing it unsubscribes every stored handler from the held registry, using each event item's
 * key name and delegate.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.States.Extensions;

internal readonly record struct StateRegistryEventsBag(
    IStateRegistry StateRegistry,
    EventItem[] Events) : IDisposable
{
    private readonly IStateRegistry _stateRegistry = StateRegistry;
    private readonly EventItem[] _events = Events;

    public void Dispose()
    {
        foreach (var currentEventItem in _events)
        {
            _stateRegistry.Unsubscribe(currentEventItem.KeyName, currentEventItem.MethodDelegate);
        }
    }
}
