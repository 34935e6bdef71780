/*
 * Defines the stub's states. Each standard state copies the Id and Name of the matching
 * ProviderState, which lets the provider translate it back by Id. BonusState is the only extra
 * state. It has no ProviderState counterpart, and its Id is created when the type is initialised.
 */
using System;
using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.StubProvider;

public class StubState : ProviderState
{
    public StubState(Guid id, string name)
        : base(id, name) { }

    public static readonly StubState Init = new(Contracts.Providers.ProviderState.Init.Id,
        Contracts.Providers.ProviderState.Init.Name);

    public static readonly StubState Connecting = new(Contracts.Providers.ProviderState.Connecting.Id,
        Contracts.Providers.ProviderState.Connecting.Name);

    public static readonly StubState Connected = new(Contracts.Providers.ProviderState.Connected.Id,
        Contracts.Providers.ProviderState.Connected.Name);

    public static readonly StubState Disconnecting = new(Contracts.Providers.ProviderState.Disconnecting.Id,
        Contracts.Providers.ProviderState.Disconnecting.Name);

    public static readonly StubState Disconnected = new(Contracts.Providers.ProviderState.Disconnected.Id,
        Contracts.Providers.ProviderState.Disconnected.Name);

    public static readonly StubState Failed = new(Contracts.Providers.ProviderState.Failed.Id,
        Contracts.Providers.ProviderState.Failed.Name);

    /// <summary>
    /// The Guid is generated anew in each process, so an Id stored from one run will not match this
    /// state in a later run.
    /// </summary>
    public static readonly StubState BonusState = new(Guid.NewGuid(),
        "BonusState");
}
