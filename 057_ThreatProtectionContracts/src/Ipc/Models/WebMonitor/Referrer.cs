/*
 * Referrer record holding filter state, blocked and allowed counters, a stats count, time, a block
 * flag, disabled category ids and detected tracker URLs. The name is fixed at creation; both
 * collections start empty rather than null.
 */
using ThreatProtection.Contracts.Ipc.Enums;

namespace ThreatProtection.Contracts.Ipc.Models.WebMonitor;
public class Referrer
{
    public required string ReferrerName { get; init; }
    public int ReferrerId { get; set; }
    public ReferrerFilterState FilterState { get; set; }
    public int BlockedCount { get; set; }
    public int AllowedCount { get; set; }
    public int StatsBlockCount { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public bool IsBlocked { get; set; } = false;
    public int[] DisabledCategories { get; set; } = [];
    public List<DetectedUrl> DetectedTrackers { get; set; } = [];
}
