/*
 * Describes one state change: source and target states, the subject, services, extra arguments and
 * a ConnectionException.
 */
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;

namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public interface ITransition<out TState, out TSubject>
{
    TState From { get; }

    TState To { get; }

    TSubject Subject { get; }

    IServiceProvider Services { get; }

    object[] Args { get; }

    ConnectionException Error { get; }
}
