/*
 * Turns a Serilog log event into an AuditLogGenerated record. The formatter renders the message
 * text, and the sanitizer cleans the exception message and the stack trace built by
 * StacktraceBuilder. Each event property is then flattened to a string and added under its own
 * key.
 */
using BrareVan.Infrastructure.Logging.Audit.Events;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.Sanitization;
using Serilog.Events;
using Serilog.Formatting;

namespace BrareVan.Infrastructure.Logging.Audit;

internal static class AuditLogEventFactory
{
    public static AuditLogGenerated Create(
        LogEvent logEvent,
        ITextFormatter formatter,
        ITextSanitizer sanitizer)
    {
        var eventDto = new AuditLogGenerated
        {
            Message = formatter.GetFormattedString(logEvent),
            ExceptionMessage = sanitizer.Sanitize(logEvent.Exception?.Message),
            Stacktrace = StacktraceBuilder.Build(logEvent.Exception, sanitizer),
            ExceptionType = logEvent.Exception?.GetType().FullName,
            Timestamp = logEvent.Timestamp
        };

        foreach (var eventProperty in logEvent.Properties)
        {
            var formattedLogValue = GetFormattedValue(eventProperty.Value);

            eventDto.AddProperty(eventProperty.Key, formattedLogValue);
        }

        return eventDto;
    }

    private static string GetFormattedValue(LogEventPropertyValue logEventPropertyValue)
    {
        if (logEventPropertyValue is not ScalarValue properties)
        {
            // Non-scalar values such as sequences, structures and dictionaries use Serilog's own
            // text rendering.
            return logEventPropertyValue.ToString();
        }

        // Strings are written with Serilog's "l" format, so they appear without surrounding
        // quotes. Other scalars use their ToString, and a null value becomes an empty string.
        return properties.Value is not string
            ? properties.Value?.ToString() ?? string.Empty
            : properties.ToString("l", null);
    }
}
