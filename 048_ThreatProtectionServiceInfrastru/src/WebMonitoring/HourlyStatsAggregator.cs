using System;
using System.Collections.Generic;
using System.Linq;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Core.Models.WebMonitor;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;

namespace ThreatProtectionService.Infrastructure.WebMonitoring;

/// <summary>
/// Sums the engine's hourly per-category detections into local calendar days, for the four categories the
/// statistics screen shows; ids of categories the engine doesn't list are skipped.
/// </summary>
public sealed class HourlyStatsAggregator : IHourlyStatsAggregator
{
    public WebProtectionDailySummary[] Aggregate(List<HourlyCategoryStats> hourlyStats, WebCategory[] categories)
    {
        var categoryById = categories.ToDictionary(c => (uint)c.Id, c => c.Category.ToManglerCategory());
        TimeZoneInfo.ClearCachedData();

        return hourlyStats
            .GroupBy(hour => DateTimeOffset.FromUnixTimeSeconds(hour.UnixTimestampUtc).ToLocalTime().Date)
            .OrderBy(day => day.Key)
            .Select(day =>
            {
                var counts = day.SelectMany(hour => hour.CategoryCounts)
                    .Where(count => categoryById.ContainsKey(count.Key))
                    .GroupBy(count => categoryById[count.Key])
                    .ToDictionary(g => g.Key, g => g.Sum(count => (int)count.Value));
                return new WebProtectionDailySummary
                {
                    Date = day.Key,
                    AdsBlocked = counts.GetValueOrDefault(ManglerCategory.AdBlock),
                    TrackersBlocked = counts.GetValueOrDefault(ManglerCategory.Tracker),
                    MaliciousWebsitesBlocked = counts.GetValueOrDefault(ManglerCategory.Malware),
                    ScamWebsitesBlocked = counts.GetValueOrDefault(ManglerCategory.ScamDetection)
                };
            })
            .ToArray();
    }
}
