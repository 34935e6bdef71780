/*
 * Asks the native library to flush pending changes and returns its reply mapped by
 * AnalyticsResultHelper. Unlike AnalyticsLogger, it does not load the DLLs first.
 */
using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;
using BrareVan.FendaTo.ThreatProtectionApp.Internal;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public class ThreatProtectionAppFlushChanges : IThreatProtectionAppFlushChanges
    {
        public Enums.ThreatProtectionAppAnalyticsResult FlushChanges()
        {
            return AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_flush_changes());
        }
    }

}
