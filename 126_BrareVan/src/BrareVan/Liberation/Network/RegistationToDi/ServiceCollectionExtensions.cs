using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Liberation.Network.FirewallV2;
using BrareVan.Liberation.Network.FirewallV2.Interfaces;

namespace BrareVan.Liberation.Network.RegistationToDi;

/// <summary>
/// TryAdd keeps any registration made earlier, so callers can override either component before
/// calling this.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the WFP-backed firewall components (<see cref="IWfpRulesManager"/> and
    /// <see cref="IWfpLeakBlockAndKillSwitch"/>) with the dependency-injection container.
    /// </summary>
    public static IServiceCollection AddWfpFiltering(this IServiceCollection services)
    {
        // Both are singletons, so every consumer shares one kill-switch state and one rules
        // manager.
        services.TryAddSingleton<IWfpLeakBlockAndKillSwitch, WfpLeakBlockAndKillSwitch>();
        services.TryAddSingleton<IWfpRulesManager, WfpRulesManager>();

        return services;
    }
}
