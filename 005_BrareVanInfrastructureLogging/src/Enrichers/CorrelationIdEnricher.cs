/*
 * Adds a "CorrelationId" property taken from LoggingTraceIdContext.Id to each event. A
 * CorrelationId the event already carries is left unchanged.
 */
using BrareVan.Infrastructure.Logging.Extensions.Tracing;
using Serilog.Core;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.Enrichers;

internal class CorrelationIdEnricher : ILogEventEnricher
{
    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        logEvent.AddPropertyIfAbsent(
            new LogEventProperty("CorrelationId", new ScalarValue(LoggingTraceIdContext.Id)));
    }
}
