/*
 * Adds an asynchronous sub-logger that accepts only events carrying a "UserJourneyEvent" property.
 * It forwards them through an EventSourceSink using a UserJourneyEventPublisher to the pipes named
 * by WithPublishTarget. Targets must be added before Build, because the sink copies the list at
 * that point.
 */
using System;
using System.Collections.Generic;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Factory;
using BrareVan.Infrastructure.Logging.Audit.Sink;
using BrareVan.Infrastructure.Logging.Audit.SelfLogger;
using Serilog;
using Serilog.Filters;

namespace BrareVan.Infrastructure.Logging.Audit;

internal class UserJourneyEventConfiguration : ILoggerConfiguration
{
    /// <summary>
    /// Kept in insertion order, and duplicates are kept as given.
    /// </summary>
    private readonly List<PipePublicName> _targetPipeNames = [];

    /// <summary>
    /// Specify the target log service public name to which logs will be sent.
    /// </summary>
    public UserJourneyEventConfiguration WithPublishTarget(in PipePublicName pipeName)
    {
        _targetPipeNames.Add(pipeName);
        return this;
    }

    public void Build(LoggerConfiguration configuration, IServiceProvider serviceProvider)
    {
        configuration.WriteTo.Logger(userJourneyLogger =>
        {
            userJourneyLogger
                .Filter
                .ByIncludingOnly(Matching.WithProperty("UserJourneyEvent"))
                .WriteTo
                .Async(asyncWrapper =>
                {
                    // The sink is attached straight to the async wrapper, with no inner logger or
                    // enrichers, so events go out with only the properties they already carry.
                    asyncWrapper.Sink(CreateSink(serviceProvider));
                });
        });
    }

    /// <summary>
    /// The target names are copied to an array here, so targets added after Build do not reach this
    /// sink.
    /// </summary>
    private EventSourceSink CreateSink(IServiceProvider serviceProvider)
    {
        return new EventSourceSink(
            PipeFactory.GetEventSource(serviceProvider, SelfLogLoggerFactory.Instance, _targetPipeNames.ToArray()),
            new UserJourneyEventPublisher());
    }
}
