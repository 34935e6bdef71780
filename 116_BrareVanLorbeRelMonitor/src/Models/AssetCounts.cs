namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// Result of computing the verified and pending asset counts for a specific asset type or the overall summary.
/// </summary>
/// <param name="verified">Number of verified assets.</param>
/// <param name="pending">Number of pending assets, or null when unknown.</param>
internal class AssetCounts(int verified, int? pending)
{
    public int Verified { get; } = verified;
    /// <summary>
    /// Null means the pending count is unknown, which is not the same as zero; Empty uses 0, not
    /// null.
    /// </summary>
    public int? Pending { get; } = pending;

    public static readonly AssetCounts Empty = new(0, 0);
}
