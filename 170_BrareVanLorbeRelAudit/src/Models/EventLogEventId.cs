/*
 * Event log ids the audit recognizes for sleep, modern standby, low-power return, event log
 * service start and stop, and unexpected shutdown, with explicit numeric values.
 */
using BrareVan.LorbeRel.Audit.EventLog;

namespace BrareVan.LorbeRel.Audit.Models;

public enum EventLogEventId
{
    /// <summary>
    /// PowerTroubleshooter returns from low power.
    /// </summary>
    [EventRecordPropertiesMandatory]
    PowerTroubleshooterReturnFromLowPower = 1,

    SystemEnteringSleep = 42,

    SystemResumedFromSleep = 107,

    EnteringModernStandby = 506,

    ExitingModernStandby = 507,

    EventLogServiceStarted = 6005,

    EventLogServiceStopped = 6006,

    /// <summary>
    /// Only this member and PowerTroubleshooterReturnFromLowPower carry
    /// EventRecordPropertiesMandatory.
    /// </summary>
    [EventRecordPropertiesMandatory]
    EventLogUnexpectedShutdown = 6008
}
