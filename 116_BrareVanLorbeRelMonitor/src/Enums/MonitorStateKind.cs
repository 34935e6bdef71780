/*
 * Loading is value 0, so an unset state kind reads as Loading.
 */
namespace BrareVan.LorbeRel.Monitor.Enums;

public enum MonitorStateKind
{
    Loading,
    Error,
    NotSubscribed,
    MonitoringOff,
    DarkWebMonitorOff,
    TransactionMonitoringOff,
    Clean,
    DarkWebAlert,
    TransactionAlert,
    CombinedAlert,
}
