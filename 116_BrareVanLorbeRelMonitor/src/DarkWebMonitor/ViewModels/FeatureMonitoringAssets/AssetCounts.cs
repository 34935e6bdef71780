/*
 * Record of a verified count and an optional pending count, with a shared zero-valued Empty
 * instance.
 */
namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;

internal record AssetCounts(int Verified, int? Pending)
{
    public static readonly AssetCounts Empty = new(0, 0);
}
