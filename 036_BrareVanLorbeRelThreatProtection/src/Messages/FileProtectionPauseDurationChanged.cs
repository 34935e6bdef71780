/*
 * UI event carrying the new pause Duration for file protection.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

public record struct FileProtectionPauseDurationChanged(TimeSpan Duration) : IThreatProtectionFeaturePauseDurationChanged;
