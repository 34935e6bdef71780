/*
 * Contract for a shared channel of provider state transitions: Notify takes a transition, and
 * handlers with the matching delegate type are subscribed and unsubscribed.
 */
using System;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Providers;

internal interface IProviderTransitionPipe
{
    void Notify(ITransition<ProviderState, IConnectionProvider> transitionEvent);

    void Subscribe(Action<ITransition<ProviderState, IConnectionProvider>> onEntryHandler);

    void Unsubscribe(Action<ITransition<ProviderState, IConnectionProvider>> onEntryHandler);
}
