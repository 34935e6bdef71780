/*
 * Builds a ServiceCollection with only logging registered, for the caller to build into a
 * provider. Logging goes to files, the Windows event log, in-process crash reporting and an
 * in-memory logger. Everything is logged at Information and above, and the event log keeps only
 * Critical entries. The isQa flag passes through to the file rules. Those rules create one file
 * per VpnTechnology member, a general "service" file, and separate files for named sources whose
 * levels depend on isQa.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging;
using BrareVan.Infrastructure.Logging.EventLog;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.File;
using BrareVan.LorbeRel.Connection.Contracts.Enums;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Service.Logging;

public static class ServiceLoggingConfigurator
{
    /// <summary>
    /// Returns a new collection on each call, so repeated calls never share registrations.
    /// </summary>
    public static IServiceCollection CreateConfiguration(bool isQa)
    {
        var serviceCollection = new ServiceCollection();

        serviceCollection.AddLogging(builder =>
        {
            builder.AddLorbeRel(config =>
                config
                    .UseLogLevel(LogLevel.Information)
                    .IncludeBoundedContext("LorbeRel Service")
                    .IncludeUserJourneyEvents()
                    .SetFileRules(isQa)
                    .ToEventLog("LorbeRel",
                        e =>
                        {
                            // Only Critical entries reach the Windows event log, regardless of the
                            // wider Information level.
                            e.WithLevel(LogLevel.Critical);
                        })
                    .ToInProcessCrashReporting()
                    .ToMemoryLogger()
                    .WriteToProviders());
        });

        return serviceCollection;
    }
    
    /// <summary>
    /// Written as an extension on the builder so it fits into the fluent chain in
    /// CreateConfiguration.
    /// </summary>
    private static LoggingConfigurationBuilder SetFileRules(
        this LoggingConfigurationBuilder configurator,
        bool isQa)
    {
        // Worked values: isQa true gives Debug for both levels. isQa false gives Information for
        // logLevel and Error for strictLogLevel, so outside QA only service-auditPublish keeps
        // Information among the leveled files.
        var logLevel = isQa ? LogLevel.Debug : LogLevel.Information;
        var strictLogLevel = isQa ? logLevel : LogLevel.Error;

        configurator.ToFiles(configuration =>
        {
            // The VPN technology files are registered before the general "service" file. The
            // FeatureConfig and Preloader files set no level of their own.
            configuration.UsePath(ServiceLogsPaths.ApplicationDataPath)
                .ConfigureVpnProcessLoggingV2()
                .ToFile(file => file.WithFileName("service"))
                .ToFile(file => file.WithFileName("service-grpc").FromSource("GRPC").WithLevel(strictLogLevel).AsFinal())
                .ToFile(file =>
                    file.WithFileName("service-connections").FromSource("ConnectionEventsLogger").WithLevel(strictLogLevel).AsFinal())
                .ToFile(file =>
                    file.WithFileName("service-auditPublish").FromSource("AuditPublish").WithLevel(logLevel).AsFinal())
                .ToFile(file =>
                    file.WithFileName("service-auditCalculations").FromSource("AuditCalculationLogger").WithLevel(strictLogLevel).AsFinal())
                .ToFile(file =>
                    file.WithFileName("service-auditCalculationsTable").FromSource("AuditCalculationsTableLogger").WithLevel(strictLogLevel).AsFinal())
                .ToFile(file =>
                    file.WithFileName("service-auditEventsTable").FromSource("AuditEventsTableLogger").WithLevel(strictLogLevel).AsFinal())
                .ToFile(file =>
                    file.WithFileName("service-FeatureConfig").FromSource("FeatureConfig").AsFinal())
                .ToFile(file =>
                    file.WithFileName("service-Preloader").FromSource("Preloader").AsFinal());
        });

        return configurator;
    }

    private static FilesConfiguration ConfigureVpnProcessLoggingV2(this FilesConfiguration configurator)
    {
        // Creates one file per VpnTechnology member, named from its description. For example, a
        // description of "Foo" logs to "foo-lorberel".
        foreach (VpnTechnology value in Enum.GetValues(typeof(VpnTechnology)))
        {
            var source = value.GetDescription();
            // ToLowerInvariant keeps file names the same under any machine culture.
            var fileName = source.ToLowerInvariant() + "-lorberel";
            configurator.ToFile(configuration =>
                configuration.WithFileName(fileName).FromSource(source));
        }

        return configurator;
    }
}
