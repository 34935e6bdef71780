/*
 * Registers two filtered, asynchronous sub-loggers that forward events through pipes to every
 * target given to WithPublishTarget. One stream carries events marked "ErrorReport" and enriches
 * them with RAM usage, uptime and app version. The other carries events marked
 * "IncludeInErrorReport" but not "ErrorReport", as additional context. Sources given to FromSource
 * are added to each stream's filter. FromSource and WithPublishTarget must be called before Build,
 * because Build reads the collected sources and pipe names at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Infrastructure.Logging.Audit.Enrichers;
using BrareVan.Infrastructure.Logging.Audit.Sink;
using BrareVan.Infrastructure.Logging.Audit.SelfLogger;
using BrareVan.Infrastructure.Logging.Filtering;
using BrareVan.Infrastructure.Logging.Sanitization;
using BrareVan.Infrastructure.Logging.Templates;
using Serilog;
using Serilog.Core;
using Serilog.Filters;
using Serilog.Formatting;

namespace BrareVan.Infrastructure.Logging.Audit;

public class CrashReportingConfiguration : ILoggerConfiguration
{
    private static readonly ITextFormatter _formatter = LogMessageTemplate.Instance;
    private static readonly ITextSanitizer _sanitizer = TextSanitizerFactory.Create();

    /// <summary>
    /// A set, so a source registered twice produces only one source predicate.
    /// </summary>
    private readonly ICollection<string> _sourceContexts = new HashSet<string>();
    /// <summary>
    /// Kept in call order and copied to an array each time a sink is created.
    /// </summary>
    private readonly List<PipePublicName> _targetPipeNames = [];

    public CrashReportingConfiguration FromSource(string source)
    {
        _sourceContexts.Add(source);
        return this;
    }

    /// <summary>
    /// Specify the target log service public name to which logs will be sent.
    /// </summary>
    public CrashReportingConfiguration WithPublishTarget(in PipePublicName pipeName)
    {
        _targetPipeNames.Add(pipeName);
        return this;
    }

    public void Build(LoggerConfiguration configuration, IServiceProvider serviceProvider)
    {
        // Each call attaches its own sub-logger with its own sink, so each stream gets a separate
        // event source instance.
        SetupCrashReportSink(configuration, serviceProvider);
        SetupCrashReportAdditionalDataSink(configuration, serviceProvider);
    }

    private void SetupCrashReportAdditionalDataSink(
        LoggerConfiguration configuration,
        IServiceProvider serviceProvider)
    {
        var filter = CreateFilterFor("IncludeInErrorReport");

        configuration.WriteTo.Logger(loggerConfiguration =>
        {
            // Dropping events that carry "ErrorReport" keeps an event marked with both properties
            // out of this stream, so it is sent only once, as a crash report.
            loggerConfiguration
                .Filter
                .ByExcluding(Matching.WithProperty("ErrorReport"))
                .Filter
                .With(filter)
                .WriteTo
                .Async(asyncWrapper =>
                {
                    asyncWrapper.Logger(logger =>
                    {
                        logger.WriteTo.Sink(CreateSink(serviceProvider));
                    });
                });
        });
    }

    private void SetupCrashReportSink(
        LoggerConfiguration configuration,
        IServiceProvider serviceProvider)
    {
        // Excluding events marked only "IncludeInErrorReport" keeps extra-context events out of
        // this stream; events carrying both markers are sent here.
        var filter = CreateFilterFor("ErrorReport");

        configuration.WriteTo.Logger(loggerConfiguration =>
        {
            loggerConfiguration
                .Filter
                .ByExcluding(logEvent => Matching.WithProperty("IncludeInErrorReport")(logEvent)
                    && !Matching.WithProperty("ErrorReport")(logEvent))
                .Filter
                .ByExcluding(Matching.FromSource("MemoryLogger"))
                .Filter
                .With(filter)
                .WriteTo
                .Async(asyncWrapper =>
                {
                    asyncWrapper.Logger(logger =>
                    {
                        // The enrichers sit on the inner logger, so only crash-report events get
                        // RAM, uptime and version properties.
                        logger
                            .Enrich.With<RamUsageEnricher>()
                            .Enrich.With<AppUptimeEnricher>()
                            .Enrich.With<AppVersionEnricher>()
                            .WriteTo.Sink(CreateSink(serviceProvider));
                    });
                });
        });
    }

    /// <summary>
    /// Starts with the property match, then adds one FromSource predicate per registered source.
    /// For example, sources {"A", "B"} with scope "ErrorReport" give a filter holding three
    /// predicates.
    /// </summary>
    private CombinedFilter CreateFilterFor(string scopeName)
    {
        var filter = new CombinedFilter().With(Matching.WithProperty(scopeName));
        foreach (var source in _sourceContexts)
        {
            filter.With(Matching.FromSource(source));
        }

        return filter;
    }

    /// <summary>
    /// Builds a fresh event source and a fresh publisher on every call. The static formatter and
    /// sanitizer are shared across all sinks.
    /// </summary>
    private EventSourceSink CreateSink(IServiceProvider serviceProvider)
    {
        return new EventSourceSink(
            PipeFactory.GetEventSource(
                serviceProvider,
                SelfLogLoggerFactory.Instance,
                _targetPipeNames.ToArray()),
            new AuditLogGeneratedEventPublisher(_formatter, _sanitizer));
    }
}
