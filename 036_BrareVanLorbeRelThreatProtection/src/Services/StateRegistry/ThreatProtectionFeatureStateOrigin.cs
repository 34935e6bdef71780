namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

/// <summary>
/// Why a feature state was set: registry value at sync, a registry change, or reset while the service is down.
/// </summary>
public enum ThreatProtectionFeatureStateOrigin
{
    Default,
    StateInit,
    StateChange,
}
