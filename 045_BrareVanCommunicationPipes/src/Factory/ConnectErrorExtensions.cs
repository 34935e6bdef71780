/*
 * Chooses the log level for each connect error. Most cancellations map to Trace and pipe I/O
 * failures to Debug, while trust, PID and private-connect problems range from Information to
 * Error.
 */
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.Pipes.Factory
{
    internal static class ConnectErrorExtensions
    {
        /// <summary>
        /// LogLevel.None suppresses logging, so both success and any value not listed here produce
        /// no log entry.
        /// </summary>
        internal static LogLevel ToLogLevel(this ConnectError error) => error switch
        {
            ConnectError.None => LogLevel.None,
            ConnectError.PublicConnectError => LogLevel.Debug,
            ConnectError.PublicConnectCancelled => LogLevel.Trace,
            ConnectError.MirrorConnectError => LogLevel.Warning,
            ConnectError.MirrorConnectCancelled => LogLevel.Trace,
            ConnectError.ConnectionUnknown => LogLevel.Warning,
            ConnectError.NotTrusted => LogLevel.Error,
            ConnectError.WasUntrusted => LogLevel.Information,
            ConnectError.PublicWriteError => LogLevel.Debug,
            ConnectError.PublicWriteCancelled => LogLevel.Trace,
            ConnectError.PublicReadError => LogLevel.Debug,
            ConnectError.PublicReadCancelled => LogLevel.Trace,
            ConnectError.PublicWaitForDrainError => LogLevel.Debug,
            ConnectError.SuppliedPublicKeyIsInvalid => LogLevel.Information,
            ConnectError.TrustCouldNotBeEstablished => LogLevel.Warning,
            ConnectError.PrivateConnectError => LogLevel.Error,
            ConnectError.PrivateConnectCancelled => LogLevel.Debug,
            ConnectError.ConnectedSetZero => LogLevel.Error,
            ConnectError.ConnectedSetUnableToEnter => LogLevel.Warning,
            _ => LogLevel.None,
        };
    }
}
