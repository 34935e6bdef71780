namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;

public enum ThreatProtectionServiceState
{
    Stopped,
    Started,
}
