namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;

/// <summary>
/// Implicit values run from 0 for DedicatedIP24 to 9 for Meldetra40, in declaration order.
/// </summary>
public enum FeatureIconType
{
    DedicatedIP24,
    Meshnet24,
    CallProtection24,
    ThreatProtection24,
    EvriLix40,
    Coveron40,
    LorbeRel40,
    Saily40,
    RalreRa40,
    Meldetra40,
    DarkWebMonitor24
}
