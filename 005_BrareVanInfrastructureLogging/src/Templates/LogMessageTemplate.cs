using BrareVan.Infrastructure.Logging.Sanitization;
using Serilog.Formatting;
using Serilog.Templates;

namespace BrareVan.Infrastructure.Logging.Templates;

internal static class LogMessageTemplate
{
    /// <summary>
    /// Source context keeps only the text after the last dot; for example "A.B.Worker" has its last
    /// dot at index 3, so Substring starts at 4 and yields "Worker".
    /// </summary>
    private const string OutputTemplate =
        "[{@t:HH:mm:ss.fff}] [{@l:u3}]{#if CorrelationId is not null} [{CorrelationId}]{#end} [{ThreadId}] [{Substring(SourceContext, LastIndexOf(SourceContext, '.') + 1)}] {@m:l}\n{@x}";

    /// <summary>
    /// Shared by every user of Instance, so all output formatted through it gets the same layout
    /// and sanitizing.
    /// </summary>
    public static readonly ITextFormatter Instance = new SanitizingTextFormatter(new ExpressionTemplate(OutputTemplate), TextSanitizerFactory.Create());
}
