using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts.Proxy;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Contracts.Providers;

/// <summary>
/// A provider can be registered with other providers for establishing connections through
/// multi-step providers flow. It's main purpose is to monitor connection changes and notify about
/// failures or connectivity changes.
/// 
/// Providers are the core part of the LorbeRel component and are fully managed by the connection.
/// They all are equal and work the same in all supported platforms unless implementation behaves differently
/// depending on the platform
/// </summary>
public interface IConnectionProvider : IConnection<ProviderState>
{
    /// <summary>
    /// Uniquely identifies this provider.
    /// </summary>
    Guid Id { get; }

    /// <summary>
    /// Gets the current state of the connection process.
    /// </summary>
    new ProviderState State { get; }

    /// <summary>
    /// Supply connection events for the connection provider to process
    /// </summary>
    /// <param name="stateChangeSource">Action that asynchronously supplies a event handler for event publication</param>
    /// <returns>Awaitable task</returns>
    virtual Task SupplyEvents(Func<ConnectionEventDelegate, Task> stateChangeSource) => Task.CompletedTask;
}

/// <summary>
/// Handler a provider is given to publish a connection event (a new provider state).
/// </summary>
public delegate Task ConnectionEventDelegate(ProviderState state);
