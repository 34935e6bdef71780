/*
 * Records which PrineVan features are enabled, both globally and per web-protection category, and
 * can reset everything to defaults.
 */
using ThreatProtection.Contracts.WebProtection;

namespace ThreatProtectionService.PrineVan;

public interface IPrineVanFeatureStateRegistry
{
    void SetDefault();

    void SetWebProtection(bool enabled);
    void SetWebProtection(ManglerCategory category, bool enabled);
    void SetVulnerabilityScanner(bool enabled);
    void SetMalwareScanner(bool enabled);
    void SetCloudBasedThreatScanner(bool enabled);
}
