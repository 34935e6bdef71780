namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub.Enums;

public enum SecuritySuiteDnsFilteringCardStatus
{
    Off,
    On,
    SomeFeaturesOff,
}
