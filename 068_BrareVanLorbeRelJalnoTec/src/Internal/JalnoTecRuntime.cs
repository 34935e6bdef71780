/*
 * Initializes the native library once and remembers the outcome. On success it logs the library
 * version and then tries to install a log bridge; a failure to install the bridge is only logged
 * and the call still returns true. If initialization fails with one of the listed load or native
 * exception types, the failure is stored, the gate is latched permanently, and the exception type
 * name is reported. Any other exception propagates and leaves both flags false, so the next call
 * tries again. Everything runs inside one lock, so concurrent callers wait for the first attempt
 * to finish.
 */
namespace BrareVan.LorbeRel.JalnoTec.Internal;

using System;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.JalnoTec.Audit;
using uniffi.jalnotec;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using NativeLogLevel = uniffi.jalnotec.LogLevel;

/// <summary>
/// Initializes the native library once.
/// </summary>
/// Concurrent initialization is serialized by a lock.
internal sealed partial class JalnoTecRuntime : IJalnoTecRuntime
{
    private readonly INativeJalnoTec _native;
    private readonly IJalnoTecGate _gate;
    private readonly IEncryptedDnsReporter _reporter;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<JalnoTecRuntime> _logger;
    private readonly object _lock;
    private bool _initialized;
    private bool _failed;
    /// <summary>
    /// Holds the bridge that is handed to the native library.
    /// </summary>
    private JalnoTecLoggerBridge? _logCallback;

    public JalnoTecRuntime(
        INativeJalnoTec native,
        IJalnoTecGate gate,
        IEncryptedDnsReporter reporter,
        TimeProvider timeProvider,
        ILogger<JalnoTecRuntime> logger)
    {
        _native = native;
        _gate = gate;
        _reporter = reporter;
        _timeProvider = timeProvider;
        _logger = logger;
        _lock = new object();
    }

    public bool TryEnsureInitialized()
    {
        lock (_lock)
        {
            if (_initialized)
            {
                return true;
            }

            // A recorded failure is final, so later calls return false without trying to load the
            // library again.
            if (_failed)
            {
                return false;
            }

            try
            {
                _native.Init();
                LogInitialized(_native.GetVersion());
                // This is set only after both Init and GetVersion succeed, so a listed exception
                // from GetVersion counts as an initialization failure. Because it is set before
                // the bridge is installed, installation is attempted at most once.
                _initialized = true;
            }
            catch (Exception exception) when (
                exception is DllNotFoundException or BadImageFormatException or EntryPointNotFoundException
                    or TypeInitializationException or UniffiException)
            {
                _failed = true;
                LogInitFailed(exception);
                // For example, the reason becomes "native initialization failed:
                // DllNotFoundException".
                _gate.LatchPermanently("native initialization failed: " + exception.GetType().Name);
                _reporter.ReportInitFailed(exception.GetType().Name);
                return false;
            }

            // Rate limiting happens in the bridge.
            try
            {
                _logCallback = new JalnoTecLoggerBridge(_logger, _timeProvider);
                // Debug is the level passed to the native library, and the bridge further filters
                // messages by its logger's enabled levels.
                _native.SetLogCallback(NativeLogLevel.Debug, _logCallback);
            }
            catch (Exception exception) when (exception is UniffiException or EntryPointNotFoundException)
            {
                // A logging failure never disables a transport that already initialized.
                _logCallback = null;
                LogLogCallbackFailed(exception);
            }

            return true;
        }
    }

    [LoggerMessage(EventId = 553329943, Level = LogLevel.Information, Message = "libjalnotec initialized, version {Version}")]
    private partial void LogInitialized(string version);

    [LoggerMessage(EventId = 812891142, Level = LogLevel.Error, Message = "libjalnotec initialization failed")]
    private partial void LogInitFailed(Exception exception);

    [LoggerMessage(
        EventId = 1144134431,
        Level = LogLevel.Warning,
        Message = "libjalnotec log forwarding could not be installed; the transport stays enabled without native logs")]
    private partial void LogLogCallbackFailed(Exception exception);
}
