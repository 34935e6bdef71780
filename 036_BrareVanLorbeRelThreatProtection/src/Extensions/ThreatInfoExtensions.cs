/*
 * Decides whether a threat counts as a recommended action: a malicious file that is quarantined,
 * or any vulnerable app; a null threat never qualifies.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

public static class ThreatInfoExtensions
{
    public static bool IsRecommendedAction(this ThreatInfo threat) =>
        threat != null
        && (threat.Category == UnifiedThreatCategory.MaliciousFile && threat.Status == ThreatStatus.Quarantined // Malicious file with status 'Quarantined'
        || threat.Category == UnifiedThreatCategory.VulnerableApp);

}
