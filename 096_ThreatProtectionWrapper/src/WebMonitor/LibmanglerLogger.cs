/*
 * Writes native library log messages to the .NET logger under a "[LibmanglerInternal]" prefix,
 * first trying to read each one as a structured message. Structured messages with a parsable error
 * are formatted together with that error, and two token-renewal error codes are suppressed.
 */
using Microsoft.Extensions.Logging;
using ThreatProtection.Wrapper.WebMonitor.Abstract;

namespace ThreatProtection.Wrapper.WebMonitor;

internal class LibmanglerLogger : ILibmanglerLogger
{
    private const int RenewTokenRenewFailedErrorCode = 131312;
    private const int RenewTokenRateLimitErrorCode = 131308;

    /// <summary>
    /// Messages whose parsed error carries either code are dropped by Log.
    /// </summary>
    private static readonly int[] _ignoredErrorCodes = [RenewTokenRateLimitErrorCode, RenewTokenRenewFailedErrorCode];

    private readonly ILogger<LibmanglerLogger> _log;

    public LibmanglerLogger(ILogger<LibmanglerLogger> log)
    {
        _log = log;
    }

    /// <summary>
    /// Plain text is logged as is. A structured message is first written raw at Debug, even when it
    /// is later suppressed, and then formatted with or without its parsed error.
    /// </summary>
    public void Log(LoggingLevel level, string message)
    {
        if (!LoggerMessage.TryDeserialize(message, out var loggerMessage))
        {
            LogMessage(level, message);
            return;
        }

        _log.LogDebug("[LibmanglerInternal] {Message}", message);
        if (string.IsNullOrEmpty(loggerMessage.ErrorText) || !ErrorMessage.TryParse(loggerMessage.ErrorText, out var errorMessage))
        {
            LogMessage(level, LoggerMessageFormatter.FormatMessage(loggerMessage));
            return;
        }

        if (ShouldBeIgnored(errorMessage))
        {
            return;
        }

        LogMessage(level, LoggerMessageFormatter.FormatMessage(loggerMessage, errorMessage));
    }

    private static bool ShouldBeIgnored(ErrorMessage message)
    {
        return _ignoredErrorCodes.Contains(message.ErrorCode);
    }

    /// <summary>
    /// Levels other than Error, Info and Warning are not logged.
    /// </summary>
    private void LogMessage(LoggingLevel level, string message)
    {
        switch (level)
        {
            case LoggingLevel.Error:
                _log.LogError("[LibmanglerInternal] {Message}", message);
                break;
            case LoggingLevel.Info:
                _log.LogInformation("[LibmanglerInternal] {Message}", message);
                break;
            case LoggingLevel.Warning:
                _log.LogWarning("[LibmanglerInternal] {Message}", message);
                break;
        }
    }
}
