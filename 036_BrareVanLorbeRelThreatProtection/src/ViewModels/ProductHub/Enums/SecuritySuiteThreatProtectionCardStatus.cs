namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub.Enums;

public enum SecuritySuiteThreatProtectionCardStatus
{
    Off,
    On,
    FileInQuarantine,
}
