using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Models.WebMonitor;
using ReferrerInfo = ThreatProtection.Contracts.WebMonitor.ReferrerInfo;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;

namespace ThreatProtectionService.Core.Interfaces.WebMonitor;

/// <summary>
/// Web protection as the pipe API drives it.
/// </summary>
public interface IWebProtection : IThreatProtectionService
{
    Task Start(string accessToken, CancellationToken ct);
    Task<string> LibraryVersion();
    IEnumerable<Referrer> GetReferrers(DateTime startDate, ManglerCategory[] categories);
    IEnumerable<Referrer> GetReferrersLimited(DateTime startDate, int take, ManglerCategory[] categories);
    bool StatsHaveChanged(ManglerCategory[] categories);
    ReferrerInfo[] GetReferrerInfo(int referrerId, DateTime startDate, ManglerCategory[] categories);
    WebCategory[] GetCategories();
    void SetCategoryEnable(ManglerCategory category, bool enabled);
    void ClearHistory();
    void SetFeatureConfig(string config);
    void SetLanguage(string language);
    void SetMultipleCategoriesReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories, bool enabled);
    void SetMultipleCategoriesReferrerFilter(int referrerId, ManglerCategory[] categories, bool enabled);
    void SetAllCategoriesReferrerUrlFilter(int referrerId, ManglerCategory[] categories, bool enabled);
    void ClearCategoriesStats(int referrerId, ManglerCategory[] categories);
    void ClearStatsByCategories(ManglerCategory[] categories);
    WebProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to);
}
