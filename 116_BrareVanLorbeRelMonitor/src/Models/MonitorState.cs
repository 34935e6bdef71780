namespace BrareVan.LorbeRel.Monitor.Models;

using LorbeRel.Monitor.Enums;

public sealed record MonitorState(MonitorStateKind Kind, int UnresolvedLeaksCount, int TransactionAlertsCount)
{
    public bool IsRefreshFailed { get; init; }

    /// <summary>
    /// Alerts exist only in these three kinds; any other kind, including a failed refresh, reports
    /// none.
    /// </summary>
    public bool HasAlerts => Kind is MonitorStateKind.AlertsPending or MonitorStateKind.AwaitingResolution or MonitorStateKind.Resolved;
}
