using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.ThreatProtection;

/// <summary>
/// One threat of any kind (file, vulnerable app, website) in the unified activity list.
/// </summary>
public class ThreatInfo
{
    public string Id { get; init; } = string.Empty;
    public string OriginalId { get; init; } = string.Empty;
    public string Name { get; init; } = string.Empty;
    public UnifiedThreatCategory Category { get; init; }
    public DateTime DetectedAt { get; init; }
    public ThreatStatus Status { get; init; }
    public IReadOnlyList<ThreatInfo> Children { get; init; } = Array.Empty<ThreatInfo>();
    public string? Version { get; init; }
    public string? Icon { get; init; }
}
