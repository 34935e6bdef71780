namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

public enum ThreatProtectionFeatureState
{
    Disabled,
    Enabled,
    Paused,
    Pausing,
    Pending,
    Started,
    StartedUnavailable,
    FeatureDisabled,
    On,
    Off,
    RUNNING,
    Protected,
    Unprotected,
}
