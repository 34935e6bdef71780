/*
 * Describes one connection flow: an identifier, a display name, state handlers keyed by flow
 * state, and provider configurations in the order they were added, each paired with the dependency
 * injection scope it came from.
 */
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.Flow.Configuration;

/// <inheritdoc />
internal class ConnectionFlowConfiguration : IConnectionFlowConfiguration
{
    private readonly List<ScopedConnectionProviderConfiguration> _providerConfigurations = [];

    /// <inheritdoc />
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <inheritdoc />
    public string Name { get; set; } = string.Empty;

    /// <inheritdoc />
    public IReadOnlyDictionary<FlowState, IStateHandlerConfiguration<FlowState, IConnectionFlow>> RegisteredStateHandlers { get; set; }
        = new Dictionary<FlowState, IStateHandlerConfiguration<FlowState, IConnectionFlow>>();

    /// <inheritdoc />
    public IReadOnlyCollection<ScopedConnectionProviderConfiguration> ProviderConfigurations => _providerConfigurations;

    /// <summary>
    /// Insertion order matters: the factory hands out entries of one type in this order, and the
    /// flow disposes each stored scope when it is itself disposed.
    /// </summary>
    internal void AddProviderConfiguration(IServiceScope scope, IConnectionProviderConfiguration configuration)
        => _providerConfigurations.Add(new ScopedConnectionProviderConfiguration(scope, configuration));
}
