using BrareVan.FendaTo.ThreatProtectionApp.Enums;

namespace BrareVan.FendaTo.ThreatProtectionApp.Interfaces
{
    /// <summary>
    /// AnalyticsLogger loads the DLLs on first use and sends one developer log per call, with a
    /// null message sent as empty.
    /// </summary>
    public interface IAnalyticsLogger
    {
        /// <summary>
        /// Sends
        /// developerLogging:log
        /// /<param name="errorCode"> Add errorCode description </param>/
        /// /<param name="message"> Add message description </param>/
        /// </summary>
        ThreatProtectionAppAnalyticsResult LogLevelCritical(int errorCode, string message);

        /// <summary>
        /// Sends
        /// developerLogging:log
        /// /<param name="errorCode"> Add errorCode description </param>/
        /// /<param name="message"> Add message description </param>/
        /// </summary>
        ThreatProtectionAppAnalyticsResult LogLevelDebug(int errorCode, string message);

        /// <summary>
        /// Sends
        /// developerLogging:log
        /// /<param name="errorCode"> Add errorCode description </param>/
        /// /<param name="message"> Add message description </param>/
        /// </summary>
        ThreatProtectionAppAnalyticsResult LogLevelError(int errorCode, string message);

        /// <summary>
        /// Sends
        /// developerLogging:log
        /// /<param name="errorCode"> Add errorCode description </param>/
        /// /<param name="message"> Add message description </param>/
        /// </summary>
        ThreatProtectionAppAnalyticsResult LogLevelInfo(int errorCode, string message);

        /// <summary>
        /// Sends
        /// developerLogging:log
        /// /<param name="errorCode"> Add errorCode description </param>/
        /// /<param name="message"> Add message description </param>/
        /// </summary>
        ThreatProtectionAppAnalyticsResult LogLevelWarning(int errorCode, string message);

        /// <summary>
        /// Logs an integer value with a message at info level.
        /// /<param name="value"> The integer value. </param>/
        /// /<param name="message"> Any useful message. </param>/
        /// </summary>
        ThreatProtectionAppAnalyticsResult LogIntegerValueWithMessage(int value, string message);
    }
}
