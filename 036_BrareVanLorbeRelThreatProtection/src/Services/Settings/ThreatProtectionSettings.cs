namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

/// <summary>
/// Threat Protection settings, bound from the root of the Threat Protection settings database.
/// </summary>
public class ThreatProtectionSettings
{
    public bool ThreatProtectionFeatureEnabled { get; set; }
    public string LastRunThreatProtectionVersion { get; set; } = string.Empty;
    public bool AllowBackgroundProcesses { get; set; }
    public WebProtectionSettings WebProtection { get; set; } = new();
    public AntiMalwareSettings AntiMalware { get; set; } = new();
}
