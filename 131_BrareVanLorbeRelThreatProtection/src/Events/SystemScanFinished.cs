namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

public sealed record SystemScanFinished(int ThreatsFound);
