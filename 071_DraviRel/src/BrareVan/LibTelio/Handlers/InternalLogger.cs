using BrareVan.LibTelio.Common;
using uniffi.telio;

namespace BrareVan.LibTelio.Handlers
{
    /// <summary>
    /// Hands the library's log lines to ITelioLogging; both level enums share their numeric values.
    /// </summary>
    internal class InternalLogger(ITelioLogging telioLogging) : TelioLoggerCb
    {
        public void Log(TelioLogLevel logLevel, string payload) =>
            telioLogging.Log((Entities.TelioLogLevel)logLevel, payload);
    }
}
