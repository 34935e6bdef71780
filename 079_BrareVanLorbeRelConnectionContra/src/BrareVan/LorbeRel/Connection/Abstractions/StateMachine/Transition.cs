/*
 * One state change; the same instance reaches every hook and handler.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Abstractions.StateMachine;

public record Transition<TState>(TState From, TState To, IServiceProvider? Services, Guid Source, object?[]? Args);
