using Microsoft.Extensions.Logging;

namespace BrareVan.AppHost.Logging.Abstract;

/// <summary>
/// Log target sink
/// </summary>
internal interface ILogSink
{
    /// <summary>
    /// Should write log to the sink
    /// </summary>
    /// <param name="level">Log level</param>
    /// <param name="source">Information about log source</param>
    /// <param name="message">Messages that needs to be logged</param>
    void WriteLog(LogLevel level, string source, string message);
}
