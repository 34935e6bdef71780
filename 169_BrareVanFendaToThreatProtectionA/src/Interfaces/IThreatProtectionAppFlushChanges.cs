/*
 * Contract for a single call that asks the native library to flush pending context changes and
 * reports the library's reply as ThreatProtectionAppAnalyticsResult.
 */
using BrareVan.FendaTo.ThreatProtectionApp.Enums;

namespace BrareVan.FendaTo.ThreatProtectionApp.Interfaces
{
    public interface IThreatProtectionAppFlushChanges
    {
        /// <summary>
        /// Flushes
        /// context:application:config:userPreferences:deepScanEnabled:value
        /// context:application:config:userPreferences:fileMalwareProtectionEnabled:value
        /// context:application:config:userPreferences:webMalwareProtectionEnabled:value
        /// </summary>
        ThreatProtectionAppAnalyticsResult FlushChanges();
    }
}
