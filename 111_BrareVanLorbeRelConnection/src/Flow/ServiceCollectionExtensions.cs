using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Flow.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Connection.Flow;

/// <summary>
/// Provides extension methods for registering connection flow
/// and it's dependencies in Dependency Injection container.
/// </summary>
internal static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers services as needed for use of connection flow.
    /// </summary>
    internal static IServiceCollection RegisterConnectionFlow(this IServiceCollection serviceCollection)
        => serviceCollection
            .AddSingleton<IConnectionConfigurationFactory, ConnectionConfigurationFactory>()
            .AddScoped<IConnectionFlowBuilder, ConnectionFlowBuilder>()
            .AddScoped<IFlowConfigurationBuilder, FlowConfigurationBuilder>()
            .AddScoped<IConnectionFlow, ConnectionFlow>()
            .AddScoped(services => services.GetRequiredService<IConnectionConfigurationFactory>().FlowConfiguration);
}
