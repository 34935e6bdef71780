/*
 * Immutable record of one state change: source, target, subject, services, extra arguments and an
 * optional error, null by default.
 */
using System;
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;

namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public sealed record Transition<TState, TSubject>(
    TState From,
    TState To,
    TSubject Subject,
    IServiceProvider Services,
    object[] Args,
    ConnectionException? Error = null
) : ITransition<TState, TSubject>;
