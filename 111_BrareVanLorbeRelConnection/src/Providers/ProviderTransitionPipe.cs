/*
 * Holds at most one callback for provider state transitions and passes each notified transition to
 * it.
 */
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using System;

namespace BrareVan.LorbeRel.Connection.Providers;

internal class ProviderTransitionPipe : IProviderTransitionPipe
{
    private readonly object _syncRoot = new object();
    private Action<ITransition<ProviderState, IConnectionProvider>>? _onEntryHandler = null;

    /// <summary>
    /// Reads the slot without locking and does nothing when no callback is set.
    /// </summary>
    public void Notify(ITransition<ProviderState, IConnectionProvider> transitionEvent)
    => Volatile.Read(ref _onEntryHandler)?.Invoke(transitionEvent);

    public void Subscribe(Action<ITransition<ProviderState, IConnectionProvider>> onEntryHandler)
    {
        lock (_syncRoot)
        {
            _onEntryHandler = onEntryHandler;
        }
    }

    public void Unsubscribe(Action<ITransition<ProviderState, IConnectionProvider>> onEntryHandler)
    {
        lock (_syncRoot)
        {
            // Clears the slot only when the given delegate equals the current one, so an outdated
            // unsubscribe leaves a newer callback in place.
            if (_onEntryHandler == onEntryHandler)
            {
                _onEntryHandler = null;
            }
        }
    }
}
