/*
 * Adds a short SourceName property to Serilog events, taken from the last dot-separated part of a
 * string SourceContext.
 */
using Serilog.Core;
using Serilog.Events;

namespace ThreatProtectionService.Logging;

internal sealed class SourceNameEnricher : ILogEventEnricher
{
    private const string SourceContext = "SourceContext";
    private const string SourceName = "SourceName";

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        if (logEvent.Properties.TryGetValue(SourceContext, out var sourceContextPropertyValue) &&
            sourceContextPropertyValue is ScalarValue scalarValue)
        {
            if (scalarValue.Value is string stringValue)
            {
                // For "ThreatProtectionService.Power.PowerManagerAdapter" this gives
                // "PowerManagerAdapter". With no dot, LastIndexOf returns -1 and the whole string
                // is used. An existing SourceName is left as it is.
                logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(SourceName,
                    stringValue.Substring(stringValue.LastIndexOf('.') + 1)));
            }
        }
    }
}
