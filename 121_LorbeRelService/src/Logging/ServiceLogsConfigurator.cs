/*
 * Builds a new ServiceCollection whose logging goes through AddLorbeRel at Information level. It
 * is tagged with the "LorbeRel Service" bounded context and includes user-journey events. Its
 * sinks are files, an event log named "LorbeRel" that takes only Critical entries, in-process
 * crash reporting and a memory logger. SetFileRules chooses file levels from the isQa flag and
 * adds a default "service" file plus one file per named source. Inside that chain,
 * ConfigureVpnProcessLoggingV2 first adds one file per VpnTechnology value.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.File;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.UI.Localization.Extensions;

namespace LorbeRel.Service.Logging;

public static class ServiceLogsConfigurator
{
    /// <summary>
    /// Returns the collection without building a provider, so the caller must build it. isQa only
    /// changes the file levels, not the Information level set on the builder.
    /// </summary>
    public static IServiceCollection CreateConfiguration(bool isQa)
    {
        var services = new ServiceCollection();

        services.AddLogging(builder =>
            builder.AddLorbeRel(config =>
            {
                config
                    .UseLogLevel(LogLevel.Information)
                    .IncludeBoundedContext("LorbeRel Service")
                    .IncludeUserJourneyEvents()
                    .SetFileRules(isQa)
                    .ToEventLog("LorbeRel", configuration => configuration.WithLevel(LogLevel.Critical))
                    .ToInProcessCrashReporting()
                    .ToMemoryLogger();
            }));

        return services;
    }

    private static LoggingConfigurationBuilder SetFileRules(
        this LoggingConfigurationBuilder configurator,
        bool isQa)
    {
        // Worked values: isQa true gives Debug, Debug and Trace for these three levels; false
        // gives Information, Warning and Information. logLevelStrict is used only by the
        // "service-grpc" file, and logLevelPipes only by "service-pipes-trace" and
        // "service-MooseWorker".
        LogLevel logLevel = isQa ? LogLevel.Debug : LogLevel.Information;
        LogLevel logLevelStrict = isQa ? LogLevel.Debug : LogLevel.Warning;
        LogLevel logLevelPipes = isQa ? LogLevel.Trace : LogLevel.Information;
        string defaultPath = ServiceLogsPaths.ApplicationDataPath;

        // Every file sits under ServiceLogsPaths.ApplicationDataPath. The VPN technology files are
        // registered before "service" and the source-specific files. Among the source-filtered
        // files, "service-connection" is the only one not marked AsFinal.
        configurator
            .ToFiles(configuration => configuration
                .UsePath(defaultPath)
                    .ConfigureVpnProcessLoggingV2()
                .ToFile(file => file
                    .WithFileName("service")
                    .WithLevel(logLevel))
                .ToFile(file => file
                    .WithFileName("service-pipes-trace")
                    .FromSource("BrareVan.Communication.Pipes")
                    .WithLevel(logLevelPipes)
                    .AsFinal())
                .ToFile(file => file
                    .WithFileName("service-grpc")
                    .FromSource("GRPC")
                    .WithLevel(logLevelStrict)
                    .AsFinal())
                .ToFile(file => file
                    .WithFileName("service-connection")
                    .FromSource("BrareVan.LorbeRel.Connection")
                    .WithLevel(logLevel))
                .ToFile(file => file
                    .WithFileName("service-FeatureConfig")
                    .FromSource("FeatureConfig")
                    .WithLevel(logLevel)
                    .AsFinal())
                .ToFile(file => file
                    .WithFileName("service-Preloader")
                    .FromSource("Preloader")
                    .WithLevel(logLevel)
                    .AsFinal())
                .ToFile(file => file
                    .WithFileName("service-MooseWorker")
                    .FromSource("FendaToWorkerLogger")
                    .WithLevel(logLevelPipes)
                    .AsFinal()));

        return configurator;
    }

    /// <summary>
    /// Returns the same FilesConfiguration so the call can sit inside the ToFiles chain in
    /// SetFileRules.
    /// </summary>
    private static FilesConfiguration ConfigureVpnProcessLoggingV2(this FilesConfiguration configurator)
    {
        // One file per enum value, named from its description in lower case plus "-lorberel". Two
        // values with the same description would map to the same file name.
        foreach (VpnTechnology technology in Enum.GetValues(typeof(VpnTechnology)))
        {
            var sourcePattern = technology.GetDescription();
            var fileName = $"{sourcePattern.ToLowerInvariant()}-lorberel";

            // Unlike the files in SetFileRules, these entries set no WithLevel and no AsFinal.
            configurator.ToFile(config =>
            {
                config
                    .WithFileName(fileName)
                    .FromSource(sourcePattern);
            });
        }

        return configurator;
    }
}
