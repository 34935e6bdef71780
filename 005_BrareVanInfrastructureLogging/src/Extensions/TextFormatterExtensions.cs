/*
 * Renders a log event through any ITextFormatter into an in-memory writer and returns the
 * resulting text.
 */
using System.IO;
using Serilog.Events;
using Serilog.Formatting;

namespace BrareVan.Infrastructure.Logging.Extensions;

internal static class TextFormatterExtensions
{
    public static string GetFormattedString(this ITextFormatter formatter, LogEvent logEvent)
    {
        using var w = new StringWriter();
        formatter.Format(logEvent, w);
        return w.ToString();
    }
}
