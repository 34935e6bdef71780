/*
 * Adds two sub-loggers to a Serilog configuration. The first is filtered so that only events
 * carrying an "ErrorReport" property, or coming from a registered source context, reach an
 * asynchronous InProcessCrashReportingSink. That sink's ICrashReporter is resolved from the
 * service provider. The second sub-logger sends every event to MemoryLogSink using the shared
 * sanitizing template. FromSource calls must happen before Build runs, because the filter is
 * assembled from the set at that point.
 */
using BrareVan.Infrastructure.Logging.Filtering;
using BrareVan.Infrastructure.Logging.InProcess.Sinks;
using BrareVan.Infrastructure.Logging.Templates;
using Serilog;
using Serilog.Filters;
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.Infrastructure.Logging.InProcess;

public class InProcessCrashReportingConfiguration : ILoggerConfiguration
{
    /// <summary>
    /// A HashSet, so adding the same source twice keeps one entry.
    /// </summary>
    private readonly ICollection<string> _sourceContexts = new HashSet<string>();

    public InProcessCrashReportingConfiguration FromSource(string source)
    {
        _sourceContexts.Add(source);
        return this;
    }

    public void Build(LoggerConfiguration configuration, IServiceProvider serviceProvider)
    {
        configuration
            .WriteTo.Logger(c => BuildCrashReportSink(c, serviceProvider))
            .WriteTo.Logger(BuildMemoryLogSink);
    }

    private void BuildMemoryLogSink(LoggerConfiguration configuration)
    {
        configuration.WriteTo.Sink(new Sinks.MemoryLogSink(LogMessageTemplate.Instance));
    }

    private void BuildCrashReportSink(LoggerConfiguration configuration,
        IServiceProvider serviceProvider
    )
    {
        var crashReportFilter = CreateFilterFor("ErrorReport");

        configuration
            .Filter.With(crashReportFilter)
            .WriteTo.Async(sinkConfiguration => sinkConfiguration.Sink(new InProcessCrashReportingSink(serviceProvider.GetRequiredService<ICrashReporter>())));
    }

    private CombinedFilter CreateFilterFor(string scopePropertyName)
    {
        // The property check and each source match are alternatives: matching any one of them is
        // enough.
        var combinedFilter = new CombinedFilter().With(Matching.WithProperty(scopePropertyName));
        foreach (var sourceContext in _sourceContexts)
        {
            combinedFilter.With(Matching.FromSource(sourceContext));
        }

        return combinedFilter;
    }
}
