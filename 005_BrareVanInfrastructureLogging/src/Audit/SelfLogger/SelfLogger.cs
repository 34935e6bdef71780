using System;
using Microsoft.Extensions.Logging;

namespace BrareVan.Infrastructure.Logging.Audit.SelfLogger
{
    /// <summary>
    /// Routes Microsoft.Extensions.Logging calls into Serilog's SelfLog. Level and event id are
    /// dropped, and only the formatted text is written.
    /// </summary>
    internal class SelfLogger : Microsoft.Extensions.Logging.ILogger
    {
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception,
            Func<TState, Exception, string> formatter)
        {
            // A throwing formatter or SelfLog writer is swallowed so that logging never raises
            // into the caller.
            try
            {
                Serilog.Debugging.SelfLog.WriteLine("{0}", formatter(state, exception));
            }
            catch
            {
                // ignore
            }
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // Filtering is left to SelfLog, so every level is forwarded.
            return true;
        }

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull
        {
            // Scopes are not supported, and callers get no disposable back.
            return null;
        }
    }
}
