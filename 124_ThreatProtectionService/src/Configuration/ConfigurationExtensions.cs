/*
 * Registers the service's configuration sources and binds its feature options in one call. A
 * SQLite settings database under the common app data folder is added first, then feature-config
 * files with the service name as prefix, versioned by the entry assembly. Finally the
 * "ThreatProtectionService" section is bound to ThreatProtectionFeatureConfig.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.FeatureConfig;
using BrareVan.Infrastructure.Settings.FeatureConfig.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.Liberation.Configuration;
using ThreatProtectionService.Core.Configuration;

namespace ThreatProtectionService.Configuration;

internal static class ConfigurationExtensions
{
    public static IServiceCollection AddFeatureConfig(
        this IServiceCollection services,
        IConfigurationManager configurationManager)
    {
        configurationManager.AddSqlite(Path.Combine(ApplicationPaths.CommonAppData, "settings.db"));
        configurationManager.AddFeatureConfig(c =>
        {
            // The Version constructor throws if the entry assembly version string is null or not
            // in a parseable version format.
            c.Version = new Version(SandboxAssembliesCache.EntryAssemblyVersion());
            c.Path = ApplicationPaths.CommonAppDataFeatureConfigs;
            c.AddFile(FeatureConfigFile.NameAsPrefix("ThreatProtectionService"));
        });
        services.BindOptions<ThreatProtectionFeatureConfig>("ThreatProtectionService");

        return services;
    }
}
