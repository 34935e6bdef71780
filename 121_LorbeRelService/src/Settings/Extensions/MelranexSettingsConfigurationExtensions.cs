/*
 * Registers the service's settings infrastructure in dependency injection. Several named
 * user-settings stores are each backed by a SQLite file. Most of them get a one-time migration,
 * identified by a fixed GUID, that reads a section from a legacy versioned config file or from the
 * latest JSON file and applies key mappers. Remote-config sections are bound to option types. A
 * remote config downloader and a SQLite file writer limited to whitelisted folders are then added,
 * and the writer's factory registration is wrapped in a diagnostic decorator. That wrapping has to
 * run after AddSqliteFileWriter, because it looks for the writer registration already in the
 * collection.
 */
using System;
using System.IO;
using BrareVan.Liberation.Configuration;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Remote;
using BrareVan.LorbeRel.AbTesting.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Contracts.Models;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.Settings.Migration;
using ThreatProtection.Contracts;
using LorbeRel.Core.Common;

namespace LorbeRel.Service.Settings.Extensions;

/// <summary>
/// Contains extensions for service configuration.
/// </summary>
internal static class MelranexSettingsConfigurationExtensions
{
    /// <param name="services">Service collection.</param>
    /// <param name="configuration">Configuration.</param>
    /// <returns>Service Collection.</returns>
    public static IServiceCollection ConfigureSettings(
        this IServiceCollection services,
        IConfigurationManager configuration)
    {
        // Older config files sit in versioned folders under ProgramData; several migrations below
        // search this same root for their latest lorberel-service.config.
        var legacyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "lorberel-service");
        // The factory returns the configuration manager passed in, so every resolution of
        // IConfiguration yields that same instance.
        services.AddSingleton<IConfiguration>(_ => configuration)
            .AddConfigForServiceSettings();

        // The "service" store lives in ServiceConfig.FilePath and migrates from the Settings
        // section of the newest lorberel-service.config under the legacy root, with all five key
        // mappers applied to that one migration.
        services.AddUserSettings((SettingsKey)"service")
            .UseSqlite(ApplicationPaths.ServiceConfig.FilePath)
            .AddMigration(new Guid("C9282ED1-97EB-4192-98EE-84BCD9C95BCA"))
            .FromLatestVersionedDirectory(legacyPath, "lorberel-service.config")
            .FromSection("Settings")
            .AddKeyMapper<KillSwitchConfigKeyMapper>()
            .AddKeyMapper<InternetKillSwitchConfigKeyMapper>()
            .AddKeyMapper<SplitTunnelingConfigKeyMapper>()
            .AddKeyMapper<GeneralConfigKeyMapper>()
            .AddKeyMapper<PeriodicTaskTimesConfigKeyMapper>();

        // CustomDns is written to ConnectionConfigFile, a different SQLite file from the "service"
        // store, but reads the SettingsDto section of the same legacy config file.
        services.AddUserSettings((SettingsKey)"CustomDns")
            .UseSqlite(ApplicationPaths.ServiceConfig.ConnectionConfigFile)
            .AddMigration(new Guid("4250ada5-3608-4197-aec9-7c8adffb04b0"))
            .FromLatestVersionedDirectory(legacyPath, "lorberel-service.config")
            .FromSection("SettingsDto")
            .AddKeyMapper<CustomDnsConfigKeyMapper>();

        // This store and the next two share ConnectionConfigFile and take their old values from
        // the newest JSON file in the user settings folder. Each one has its own migration GUID
        // and key mapper.
        services.AddUserSettings((SettingsKey)"ConnectionIntent")
            .UseSqlite(ApplicationPaths.ServiceConfig.ConnectionConfigFile)
            .AddMigration(new Guid("df7758f2-d3c5-404b-a5bb-803fdddce132"))
            .FromLatestJsonFile(ApplicationPaths.ServiceConfig.UserSettingsFolderPath)
            .FromSection("SettingsDto")
            .AddKeyMapper<ConnectionIntentConfigKeyMapper>();

        services.AddUserSettings((SettingsKey)"ConnectionFlow")
            .UseSqlite(ApplicationPaths.ServiceConfig.ConnectionConfigFile)
            .AddMigration(new Guid("f12b5ff9-711e-46e1-a663-d9e91a402830"))
            .FromLatestJsonFile(ApplicationPaths.ServiceConfig.UserSettingsFolderPath)
            .FromSection("SettingsDto")
            .AddKeyMapper<ConnectionFlowConfigKeyMapper>();

        services.AddUserSettings((SettingsKey)"ConnectionPreferences")
            .UseSqlite(ApplicationPaths.ServiceConfig.ConnectionConfigFile)
            .AddMigration(new Guid("9b7e6a3c-4d2f-4c1e-9a8b-5f0d2e7c1a64"))
            .FromLatestJsonFile(ApplicationPaths.ServiceConfig.UserSettingsFolderPath)
            .FromSection("SettingsDto")
            .AddKeyMapper<ConnectionPreferencesConfigKeyMapper>();

        // InternetKillSwitch, KillSwitch and SplitTunneling share ServiceConfig.FilePath with the
        // "service" store, but each migrates from the user settings JSON through its own mapper.
        services.AddUserSettings((SettingsKey)"InternetKillSwitch")
            .UseSqlite(ApplicationPaths.ServiceConfig.FilePath)
            .AddMigration(new Guid("c4536683-0e03-4818-a31b-cfad825203c8"))
            .FromLatestJsonFile(ApplicationPaths.ServiceConfig.UserSettingsFolderPath)
            .FromSection("SettingsDto")
            .AddKeyMapper<InternetKillSwitchFullModeFoldMapper>();

        services.AddUserSettings((SettingsKey)"KillSwitch")
            .UseSqlite(ApplicationPaths.ServiceConfig.FilePath)
            .AddMigration(new Guid("8b4d1c6e-2f37-4a95-9e0b-5c7a3d2f8e41"))
            .FromLatestJsonFile(ApplicationPaths.ServiceConfig.UserSettingsFolderPath)
            .FromSection("SettingsDto")
            .AddKeyMapper<KillSwitchUserSettingsKeyMapper>();

        services.AddUserSettings((SettingsKey)"SplitTunneling")
            .UseSqlite(ApplicationPaths.ServiceConfig.FilePath)
            .AddMigration(new Guid("A1C5E88C-9B6F-4F10-9A08-C83E215A9424"))
            .FromLatestJsonFile(ApplicationPaths.ServiceConfig.UserSettingsFolderPath)
            .FromSection("SettingsDto")
            .AddKeyMapper<SplitTunnelingAppSettingsKeyMapper>();

        // The threat protection store has no migration attached and only names its SQLite file.
        services.AddUserSettings((SettingsKey)"threatProtectionSettingsDb")
            .UseSqlite(ApplicationPaths.ServiceConfig.TpFilePath);

        // An empty section name binds RemoteConfigDto and ThreatProtectionSettings to the
        // configuration root, while the other types bind to their named sections.
        services.BindOptions<RemoteConfigDto>("")
            .BindOptions<SharedFeatureConfig>("SharedConfig")
            .BindOptions<ConnectionFeatureConfig>("Connection")
            .BindOptions<LorbeRelFeatureConfig>("LorbeRel")
            .BindOptions<AbTestsFeatureConfig>("AbTests")
            .BindOptions<MeshnetFeatureConfig>("Meshnet")
            .BindOptions<FendatoEventFeatureConfig>("FendatoEventsToggle")
            .BindOptions<LorbeRelServiceFeatureConfig>("LorbeRelService")
            .BindOptions<KillSwitchFeatureConfig>("KillSwitch")
            .BindOptions<ExceptionsReportingFeatureConfig>("ExceptionsReporting")
            .BindOptions<ThreatProtectionSettings>("");

        // The downloader stores remote config at RemoteConfigFilePath. The file writer is
        // configured with exactly three whitelisted folders: ProgramData and the user and threat
        // protection settings folders.
        services.AddRemoteConfigDownloader(c => { c.Path = ApplicationPaths.RemoteConfigFilePath; })
            .AddSqliteFileWriter(config =>
            {
                config.AddWhitelistedPath(ApplicationPaths.ProgramData)
                    .AddWhitelistedPath(ApplicationPaths.ServiceConfig.UserSettingsFolderPath)
                    .AddWhitelistedPath(ApplicationPaths.ServiceConfig.TpSettingsFolderPath);
            })
            .DecorateSettingsFileWriterWithDiagnostics()
            .AddSingleton<IAfterInit, SettingsSaver>()
            .AddSingleton<IAfterInit, RemoteConfigDownloaderInitializer>();

        return services;
    }

    /// <summary>
    /// Replaces the registered <see cref="ISettingsFileWriter"/> factory
    /// with a factory that wraps it in <see cref="DiagnosticSettingsFileWriter"/>.
    /// </summary>
    private static IServiceCollection DecorateSettingsFileWriterWithDiagnostics(this IServiceCollection services)
    {
        // The last non-keyed registration is the one the container returns for a plain
        // ISettingsFileWriter request, so that is the one to wrap.
        var descriptor = services.LastOrDefault(d =>
            d.ServiceType == typeof(ISettingsFileWriter) && !d.IsKeyedService);

        // The null-conditional covers both cases: no registration found, and one made by type or
        // instance rather than by factory.
        if (descriptor?.ImplementationFactory == null)
        {
            // Leave the original registration in place when it is not factory-based.
            return services;
        }

        // Removing the original descriptor leaves the decorator as the only non-keyed
        // ISettingsFileWriter, so the undecorated writer can no longer be resolved directly.
        services.Remove(descriptor);
        services.AddSingleton<ISettingsFileWriter>(sp =>
        {
            // The original factory returns object, hence the cast. It runs with the same provider
            // inside this singleton factory, so the inner writer is built once, when the decorator
            // is first resolved.
            var inner = (ISettingsFileWriter)descriptor.ImplementationFactory(sp);
            return new DiagnosticSettingsFileWriter(
                inner,
                sp.GetRequiredService<Microsoft.Extensions.Logging.ILogger<DiagnosticSettingsFileWriter>>());
        });

        return services;
    }
}
