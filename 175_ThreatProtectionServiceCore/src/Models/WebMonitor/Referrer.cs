/*
 * Holds one referrer's filter state, counters and detected trackers; the methods append to, empty
 * or prune the tracker list in place.
 */
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Enums;
using BlockableCategory = ThreatProtection.Contracts.BlockableCategory;

namespace ThreatProtectionService.Core.Models.WebMonitor;

public class Referrer
{
    public required string ReferrerName { get; init; }
    public int ReferrerId { get; set; }
    public ReferrerFilterState FilterState { get; set; }
    public List<DetectedUrl> DetectedTrackers { get; set; } = new();
    public int[] DisabledCategories { get; set; } = Array.Empty<int>();
    public int BlockedCount { get; set; }
    public int AllowedCount { get; set; }
    public int StatsBlockCount { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public bool IsBlocked { get; set; }

    public void AddTrackers(IEnumerable<DetectedUrl> trackers)
    {
        // ToArray enumerates the input once, before anything is added to the list.
        var trackersToAdd = trackers.ToArray();
        DetectedTrackers.AddRange(trackersToAdd);
    }

    public void ClearTrackers()
    {
        DetectedTrackers.Clear();
    }

    /// <summary>
    /// For each entry whose category is Unknown, the first entry with the same Id and a known
    /// category is removed, so each Unknown entry removes at most one match. For example, (5,
    /// Unknown), (5, other) and (7, other) leave (5, Unknown) and (7, other).
    /// </summary>
    public void RemoveAlreadyAllowedDuplications()
    {
        var blockedEntriesFromAllowList = DetectedTrackers.Where(l => l.ThreatCategory == BlockableCategory.Unknown).Select(l => l.Id).ToArray();

        for (var i = 0; i < blockedEntriesFromAllowList.Length; i++)
        {
            var allowedItem = blockedEntriesFromAllowList[i];
            var regularEntry = DetectedTrackers.FirstOrDefault(l => l.ThreatCategory != BlockableCategory.Unknown && l.Id == allowedItem);

            if (regularEntry != null)
            {
                DetectedTrackers.Remove(regularEntry);
            }
        }
    }
}
