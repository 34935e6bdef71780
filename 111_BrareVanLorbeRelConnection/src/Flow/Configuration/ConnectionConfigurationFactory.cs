/*
 * Keeps the one built flow configuration and hands each provider its own entry from it, so several
 * providers asking for the same configuration type receive distinct entries in list order.
 * FlowConfiguration must be set before any lookup, which the flow builder does, or reading it
 * throws.
 */
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.Flow.Configuration;

/// <inheritdoc />
internal class ConnectionConfigurationFactory : IConnectionConfigurationFactory
{
    private readonly HashSet<Guid> _resolvedConfigurations = [];
    private IConnectionFlowConfiguration? _flowConfiguration;

    /// <inheritdoc />
    public IConnectionFlowConfiguration FlowConfiguration
    {
        get => _flowConfiguration ?? throw new ApplicationException("Connection flow is not configured!");
        set => _flowConfiguration = value;
    }

    /// <inheritdoc />
    public TConfiguration ResolveConfigurationForServiceProvider<TConfiguration>()
        where TConfiguration : IConnectionProviderConfiguration
    {
        // Matching uses the exact runtime type, so subclasses do not match. First throws when no
        // unclaimed entry of that type is left.
        var configuration = FlowConfiguration.ProviderConfigurations
            .First(c => c.Configuration.GetType() == typeof(TConfiguration)
                        && !_resolvedConfigurations.Contains(c.Configuration.Id))
            .Configuration;

        // Recording the Id means the next request for the same type skips this entry and takes the
        // following one.
        _resolvedConfigurations.Add(configuration.Id);

        return (TConfiguration)configuration;
    }
}
