using System;
using System.Collections.Generic;
using ThreatProtection.Contracts.Ipc.Models;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

/// <summary>
/// A referrer as the web protection pipe returns it.
/// </summary>
public class ReferrerModel
{
    public string ReferrerName { get; set; } = string.Empty;
    public int ReferrerId { get; set; }
    public FilterStateDto FilterState { get; set; }
    public int BlockedCount { get; set; }
    public int AllowedCount { get; set; }
    public int StatsBlockCount { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public bool IsBlocked { get; set; }
    public List<DetectedUrlDto> DetectedTrackers { get; set; } = [];
}
