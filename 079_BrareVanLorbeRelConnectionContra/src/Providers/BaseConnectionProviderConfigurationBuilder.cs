using System.Net;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Contracts.Providers;

/// <summary>
/// Configuration builder for a connection provider
/// </summary>
/// <typeparam name="TState">State type used by a provider</typeparam>
public abstract class BaseConnectionProviderConfigurationBuilder<TState> : IConnectionProviderConfigurationBuilder
    where TState : ProviderState
{
    /// <inheritdoc />
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <inheritdoc />
    public string Name { get; set; } = string.Empty;

    /// <inheritdoc />
    public IPAddress Server { get; set; } = IPAddress.Loopback;

    /// <inheritdoc />
    public IPAddress[] DnsHosts { get; set; } = [];

    /// <summary>
    /// State configuration
    /// </summary>
    protected readonly StateHandlerConfigurator<TState, IConnectionProvider> StateConfigurator = new();

    /// <inheritdoc />
    public abstract IConnectionProviderConfiguration Build();

    /// <inheritdoc />
    public virtual IConnectionProviderConfigurationBuilder WithProviderStateConfiguration(Action<IStateHandlerConfigurator<ProviderState, IConnectionProvider>> configurationBuilder)
    {
        // Callers configure handlers against the base ProviderState. A separate configurator
        // collects them before they are merged into the TState-typed one.
        var configurator = new StateHandlerConfigurator<ProviderState, IConnectionProvider>();

        configurationBuilder(configurator);

        // Handlers are copied into the shared StateConfigurator. Calling this again adds to that
        // configurator rather than starting a fresh one.
        StateConfigurator.CopyFrom(configurator);
        return this;
    }

    /// <summary>
    /// Supply action to configure a state machine for a connection provider
    /// </summary>
    /// <param name="configurationBuilder">Action supplied with a state machine configurator to add state actions</param>
    /// <returns>Reference to this connection provider</returns>
    public virtual BaseConnectionProviderConfigurationBuilder<TState> WithStateConfiguration(Action<IStateHandlerConfigurator<TState, IConnectionProvider>> configurationBuilder)
    {
        // Unlike the ProviderState overload, this writes straight into the shared configurator,
        // with no intermediate copy.
        configurationBuilder(StateConfigurator);
        return this;
    }
}
