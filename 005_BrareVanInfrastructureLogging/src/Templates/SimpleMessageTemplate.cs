using BrareVan.Infrastructure.Logging.Sanitization;
using Serilog.Formatting;
using Serilog.Templates;

namespace BrareVan.Infrastructure.Logging.Templates;

/// <summary>
/// A simple log message template that includes the event time and message content.
/// </summary>
internal static class SimpleMessageTemplate
{
    /// <summary>
    /// Gets an <see cref="ITextFormatter"/> instance that sanitizes sensitive data in log messages.
    /// </summary>
    public static readonly ITextFormatter Instance =
        new SanitizingTextFormatter(new ExpressionTemplate(OutputTemplate), TextSanitizerFactory.Create());

    private const string OutputTemplate = "[{@t}] {@m:l}";
}
