using Serilog.Events;
using Serilog.Formatting;
using System.IO;

namespace BrareVan.Infrastructure.Logging.Sanitization;

internal class SanitizingTextFormatter : ITextFormatter
{
    private readonly ITextFormatter _formatter;

    private readonly ITextSanitizer _sanitizer;

    public SanitizingTextFormatter(ITextFormatter formatter, ITextSanitizer sanitizer)
    {
        _formatter = formatter;
        _sanitizer = sanitizer;
    }

    public void Format(LogEvent logEvent, TextWriter output)
    {
        using var stringWriter = new StringWriter();
        _formatter.Format(logEvent, stringWriter);
        // This is the writer's own buffer, so the sanitizer's in-place edits are exactly what gets
        // written, with no extra string copy.
        var sb = stringWriter.GetStringBuilder();

        _sanitizer.Sanitize(sb);

        output.Write(sb);
    }
}
