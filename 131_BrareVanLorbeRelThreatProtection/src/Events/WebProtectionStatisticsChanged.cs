namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

public sealed record WebProtectionStatisticsChanged;
