/*
 * Holds a settable flow configuration and resolves provider configurations by type, limited to
 * types implementing IConnectionProviderConfiguration.
 */
using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.Contracts.Flow;

public interface IConnectionConfigurationFactory
{
    IConnectionFlowConfiguration FlowConfiguration { get; set; }

    TConfiguration ResolveConfigurationForServiceProvider<TConfiguration>()
        where TConfiguration : IConnectionProviderConfiguration;
}
