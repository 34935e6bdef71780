/*
 * Handlers for one state: exit and entry actions, plus actions keyed by the other state of a
 * transition, split into transitions from it and to it.
 */
namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public interface IStateHandlerConfiguration<TState, TSubject>
{
    IReadOnlyCollection<Action<ITransition<TState, TSubject>>> OnStateExit { get; }

    IReadOnlyDictionary<TState, IReadOnlyCollection<Action<ITransition<TState, TSubject>>>>
        OnTransitionFrom { get; }

    IReadOnlyDictionary<TState, IReadOnlyCollection<Action<ITransition<TState, TSubject>>>> OnTransitionTo { get; }

    IReadOnlyCollection<Action<ITransition<TState, TSubject>>> OnStateEntry { get; }
}
