/*
 * Immutable monitor snapshot; record equality lets the manager skip unchanged updates.
 */
namespace BrareVan.LorbeRel.Monitor.Data;

public sealed record MonitorData(bool? EffectiveIsEnabled = null, MonitorSummary? Summary = null)
{
    public static MonitorData Empty { get; } = new();
    public FetchStatus FetchStatus { get; init; }
}
