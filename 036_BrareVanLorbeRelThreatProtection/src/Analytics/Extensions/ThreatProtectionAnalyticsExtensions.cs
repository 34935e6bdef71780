/*
 * Converts a feature toggle's boolean into the "on" or "off" value passed to SwitchClicked, with
 * the source reference and item name passed through unchanged.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Analytics.Extensions;

internal static class ThreatProtectionAnalyticsExtensions
{
    public static void SendFeatureToggled(
        this IThreatProtectionAnalytics analytics,
        string fromReference,
        string itemName,
        bool enabled)
    {
        analytics.SwitchClicked(fromReference, itemName, enabled ? "on" : "off");
    }
}
