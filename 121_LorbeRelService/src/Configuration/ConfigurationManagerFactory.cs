using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.FeatureConfig;
using BrareVan.Infrastructure.Settings.FeatureConfig.Extensions;
using BrareVan.Infrastructure.Settings.Remote;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Common;
using LorbeRel.Resources;
using System.Diagnostics;

namespace LorbeRel.Service.Configuration;

public static class ConfigurationManagerFactory
{
    public static IConfigurationManager Create()
    {
        var manager = new ConfigurationManager();

        manager.AddInMemoryCollection([new("Version", SandboxAssembliesCache.EntryAssemblyVersion())]);
        manager.AddJsonStreamFromResourceFile(LorbeRelResources.Assembly, "LorbeRel.Resources.Configs.config.json");
        manager.AddSqlite(ApplicationPaths.ServiceConfig.FilePath);
        manager.AddSqlite(ApplicationPaths.ServiceConfig.ConnectionConfigFile);
        manager.AddFeatureConfig(c => c.Path = ApplicationPaths.ProgramDataFeatureConfigs);
        manager.AddOptionalJsonFile(ApplicationPaths.RemoteConfigFilePath);

#if DEBUG || QA
        manager.AddQaConfig();
#elif !PROD_WINDOWS
        manager.AddAutomationConfig();
#endif

        manager.AddCertificatesConfig();

        return manager;
    }

    [Conditional("DEBUG")]
    [Conditional("QA")]
    private static void AddAutomationConfig(this IConfigurationManager manager)
    {
    }

    [Conditional("DEBUG")]
    [Conditional("QA")]
    private static void AddQaConfig(this IConfigurationManager manager)
    {
        manager.AddJsonStreamFromResourceFile(LorbeRelResources.Assembly, "LorbeRel.Resources.Configs.config.qa.json");
    }

    private static void AddCertificatesConfig(this IConfigurationManager manager)
    {
        manager.AddJsonStreamFromResourceFile(LorbeRelResources.Assembly, "LorbeRel.Resources.Configs.config.certificates.json");
    }
}
