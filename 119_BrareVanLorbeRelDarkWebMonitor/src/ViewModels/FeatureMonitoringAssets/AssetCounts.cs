/*
 * Holds a verified asset count and an optional pending count; Empty has zero for both.
 */
#nullable enable

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;

internal class AssetCounts(int verified, int? pending)
{
    public static readonly AssetCounts Empty = new AssetCounts(0, 0);
    public int Verified { get; } = verified;
    public int? Pending { get; } = pending;
}
