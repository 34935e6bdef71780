namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files;

/// <summary>
/// The feature a Threat Protection toast leads to.
/// </summary>
public enum ThreatProtectionFeatures
{
    FileProtection,
    VulnerabilityDetection,
    WebProtection,
}
