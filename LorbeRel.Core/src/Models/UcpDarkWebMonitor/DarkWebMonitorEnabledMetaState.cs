namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

/// <summary>
/// Saved counts of monitored emails and unresolved leaks; kept in settings, so it stays mutable.
/// </summary>
public class DarkWebMonitorEnabledMetaState
{
    public DarkWebMonitorEnabledMetaState()
    {
    }

    public DarkWebMonitorEnabledMetaState(int MonitoredEmails, int Leaks)
    {
        Emails = MonitoredEmails;
        this.Leaks = Leaks;
    }

    public int Emails { get; set; }

    public int Leaks { get; set; }
}
