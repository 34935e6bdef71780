using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Models.WebMonitor;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;

namespace ThreatProtectionService.Core.Interfaces.WebMonitor;

public interface IHourlyStatsAggregator
{
    WebProtectionDailySummary[] Aggregate(List<HourlyCategoryStats> hourlyStats, WebCategory[] categories);
}
