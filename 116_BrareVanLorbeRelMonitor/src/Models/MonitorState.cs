namespace BrareVan.LorbeRel.Monitor.Models;

using LorbeRel.Monitor.Enums;

public sealed record MonitorState(MonitorStateKind Kind, int UnresolvedLeaksCount = 0, int TransactionAlertsCount = 0)
{
    public bool IsRefreshFailed { get; init; }

    /// <summary>
    /// Alerts exist only in the three alert kinds; any other kind, including a failed refresh, reports
    /// none.
    /// </summary>
    public bool HasAlerts => Kind is MonitorStateKind.DarkWebAlert or MonitorStateKind.TransactionAlert or MonitorStateKind.CombinedAlert;
}
