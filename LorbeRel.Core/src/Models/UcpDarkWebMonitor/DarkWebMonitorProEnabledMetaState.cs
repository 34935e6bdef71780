namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public record DarkWebMonitorProEnabledMetaState(
    int MonitoredEmails,
    int EmailAlerts,
    int MonitoredPhones,
    int PhoneAlerts,
    int MonitoredCards,
    int CardAlerts,
    int MonitoredNationalIds,
    int NationalIdAlerts,
    int MonitoredBankAccounts,
    int BankAccountAlerts);
