/*
 * Names four feature-card states; Disabled, being first and zero, is the default.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

public enum FeatureCardState
{
    Disabled,
    Paused,
    Enabled,
    PartiallyEnabled,
}
