/*
 * Sends developer log entries to the native library through the moosethreatprotectionappcsharp
 * binding, and turns each numeric reply into ThreatProtectionAppAnalyticsResult through
 * AnalyticsResultHelper. Every public method first runs ValidateInit, which uses the shared _init
 * flag so the native DLLs are loaded only on the first call. It then replaces a null message with
 * an empty string and sends the error code, a log level and the message.
 */
using BrareVan.FendaTo.ThreatProtectionApp.Enums;
using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;
using BrareVan.FendaTo.ThreatProtectionApp.Internal;
using System.Text;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public class AnalyticsLogger : IAnalyticsLogger
    {
        /// <summary>
        /// Becomes true only after LoadDlls returns. It is never reset, and if LoadDlls throws it
        /// stays false, so the next log call tries the load again.
        /// </summary>
        private bool _init = false;

        public ThreatProtectionAppAnalyticsResult LogLevelCritical(int errorCode, string message)
        {
            ValidateInit();
            // Null becomes "" so the native call never receives a null message.
            message ??= "";
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_developer_logging_log(errorCode, ThreatprotectionappLogLevel.ThreatprotectionappLogLevelCritical, message));
        }

        public ThreatProtectionAppAnalyticsResult LogLevelDebug(int errorCode, string message)
        {
            ValidateInit();
            message ??= "";
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_developer_logging_log(errorCode, ThreatprotectionappLogLevel.ThreatprotectionappLogLevelDebug, message));
        }

        public ThreatProtectionAppAnalyticsResult LogLevelError(int errorCode, string message)
        {
            ValidateInit();
            message ??= "";
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_developer_logging_log(errorCode, ThreatprotectionappLogLevel.ThreatprotectionappLogLevelError, message));
        }

        public ThreatProtectionAppAnalyticsResult LogLevelInfo(int errorCode, string message)
        {
            ValidateInit();
            message ??= "";
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_developer_logging_log(errorCode, ThreatprotectionappLogLevel.ThreatprotectionappLogLevelInfo, message));
        }

        public ThreatProtectionAppAnalyticsResult LogLevelWarning(int errorCode, string message)
        {
            ValidateInit();
            message ??= "";
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_developer_logging_log(errorCode, ThreatprotectionappLogLevel.ThreatprotectionappLogLevelError, message));
        }

        public ThreatProtectionAppAnalyticsResult LogIntegerValueWithMessage(int value, string message)
        {
            // Goes through LogLevelInfo, so the value is sent as the error code of an info-level
            // entry and gets the same init and null handling.
            return LogLevelInfo(value, message);
        }

        private static string ConvertToUtf8(string text)
        {
            byte[] bytes = Encoding.Default.GetBytes(text);
            return Encoding.UTF8.GetString(bytes);
        }

        private void ValidateInit()
        {
            if (!_init)
            {
                ThreatProtectionAppLoggingInit.LoadDlls();
                _init = true;
            }
        }
    }
}
