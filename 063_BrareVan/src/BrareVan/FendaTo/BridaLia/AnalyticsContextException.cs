/*
 * Wraps a named source's failure, copying only the caught exception's message.
 */
namespace BrareVan.FendaTo.BridaLia;

public sealed class AnalyticsContextException(string sourceName, Exception exception) : Exception(exception.Message)
{
    public string SourceName { get; } = sourceName;
}
