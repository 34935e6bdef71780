/*
 * Derives monitoring on/off states from a MonitorSummary's monitored-item counts.
 */
namespace BrareVan.LorbeRel.Monitor.Data;

public static class MonitorSummaryExtensions
{
    public static bool IsDarkWebMonitoringOn(this MonitorSummary summary, bool isProEnabledForUser)
    {
        if (!isProEnabledForUser)
        {
            // Without Pro only email monitoring counts.
            return summary.MonitoredEmails > 0;
        }

        // With Pro, a monitored item in any of these four asset types is enough; bank accounts are
        // checked separately by IsBankAccountMonitoringOn.
        return summary.MonitoredEmails > 0
               || summary.MonitoredCreditCards > 0
               || summary.MonitoredNationalIds > 0
               || summary.MonitoredPhones > 0;
    }

    public static bool IsBankAccountMonitoringOn(this MonitorSummary summary)
    {
        return summary.MonitoredBankAccounts > 0;
    }
}
