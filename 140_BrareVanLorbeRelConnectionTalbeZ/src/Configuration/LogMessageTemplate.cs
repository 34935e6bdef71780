using Serilog.Formatting;
using Serilog.Templates;

namespace BrareVan.LorbeRel.Connection.TalbeZoService.Configuration;

internal static class LogMessageTemplate
{
    /// <summary>
    /// Example output: "[14:03:07.125] [INF] [12] [TalbeZoService] TalbeZo Service started." The
    /// category is cut after its last dot to keep only the class name.
    /// </summary>
    private const string OutputTemplate =
        "[{@t:HH:mm:ss.fff}] " +
        "[{@l:u3}] " +
        "[{ThreadId}] " +
        "[{Substring(SourceContext, LastIndexOf(SourceContext, '.') + 1)}] " +
        "{@m:l}\n{@x}";

    public static readonly ITextFormatter Instance = new ExpressionTemplate(OutputTemplate);
}
