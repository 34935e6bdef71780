/*
 * Adds the LorbeRel logging provider at the requested minimum level, including user journey
 * events. Entries go to files named "threat-protection" in the common app data logs folder, to an
 * event log under "BrareVan-ThreatProtection", to in-process crash reporting and to an in-memory
 * logger.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging;
using BrareVan.Liberation.Configuration;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.File;

namespace ThreatProtectionService.Logging;

internal static class LorbeRelLogger
{
    private static readonly string _pathProgramDataLogs = Path.Combine(ApplicationPaths.CommonAppData, "logs");

    internal static ILoggingBuilder AddLorbeRelLogger(this ILoggingBuilder loggingBuilder, LogLevel logLevel)
    {
        return loggingBuilder.AddLorbeRel(config => ConfigureLorbeRelLogging(config, logLevel));
    }

    private static void ConfigureLorbeRelLogging(LoggingConfigurationBuilder config, LogLevel logLevel)
    {
        config.WriteToProviders()
            .UseLogLevel(logLevel)
            .IncludeUserJourneyEvents()
            .ToFiles(ConfigureLogFiles)
            .ToEventLog("BrareVan-ThreatProtection", e => e
                .WithLevel(LogLevel.Critical))
            .ToInProcessCrashReporting()
            .ToMemoryLogger();
    }

    private static void ConfigureLogFiles(FilesConfiguration files)
    {
        files
            .UsePath(_pathProgramDataLogs)
            .ToFile(f => f
                .WithFileName("threat-protection"));
    }
}
