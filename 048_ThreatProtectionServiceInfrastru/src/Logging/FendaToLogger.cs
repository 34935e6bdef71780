using NLog;
using NLog.Config;
using NLog.Targets;
using BrareVan.FendaTo.ThreatProtectionApp.Enums;
using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;

namespace ThreatProtectionService.Infrastructure.Logging
{
    // This logger is used with Analytics ThreadProtectionApp client.
    // Need to send messages only to 'MinLogLevel' only -> 'Warning' by default.
    [Target("FendaToLogger")]
    public class FendaToLogger : TargetWithLayout
    {
        // For example, if this number of consecutive errors are attempted to send,
        // they will stop being sent.
        private const int AcceptableExceptionCount = 9;

        private readonly IAnalyticsLogger _logger;
        private int _currentExceptionCount;
        private bool _shouldSendToFendato = true;

        public FendaToLogger(IAnalyticsLogger logger)
        {
            _logger = logger;
            Host = "localhost";
            Name = "FendaToLogger";
            Layout = "${level:uppercase=true}|${logger}|${message}";
        }

        [RequiredParameter]
        public string Host { get; set; }

        public void TestWrite(LogEventInfo logEvent)
        {
            Write(logEvent);
        }

        /// <summary>
        /// Once sending is disabled it stays off for the lifetime of this target.
        /// </summary>
        protected override void Write(LogEventInfo logEvent)
        {
            if (!_shouldSendToFendato)
                return;

            var renderedMessage = Layout.Render(logEvent);
            try
            {
                // Maps NLog ordinals 0 Trace, 1 Debug, 2 Info, 3 Warn, 4 Error, 5 Fatal; Trace is
                // sent as Info and Debug as Debug.
                var analyticsResult = logEvent.Level.Ordinal switch
                {
                    0 or 2 => _logger.LogLevelInfo(0, renderedMessage),
                    1  => _logger.LogLevelDebug(0, renderedMessage),
                    3  => _logger.LogLevelWarning(0, renderedMessage),
                    4  => _logger.LogLevelError(0, renderedMessage),
                    5  => _logger.LogLevelCritical(0, renderedMessage),
                    _  => _logger.LogLevelCritical(1, renderedMessage),
                };
                
                if (analyticsResult is ThreatProtectionAppAnalyticsResult.Success)
                {
                    _currentExceptionCount = 0;
                }
                else
                {
                    // Any result other than Success counts as a failure, the same as a thrown
                    // exception.
                    _currentExceptionCount++;
                } 
            }
            catch
            {
                _currentExceptionCount++;
            }

            // With a limit of 9, the tenth failure in a row disables sending; one success resets
            // the count.
            if (_currentExceptionCount > AcceptableExceptionCount)
            {
                _shouldSendToFendato = false;
            }
        }
    }
}
