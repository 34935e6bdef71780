/*
 * Declares the web protection contract beyond the shared feature interfaces: setters for language
 * and config, category-keyed queries for referrers, stats and daily summaries, and calls that
 * enable categories, set filters or clear stored data.
 */
using System;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Models.WebMonitor;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;

namespace ThreatProtectionService.PrineVan.WebProtection;

/// <summary>
/// Contract for the web protection feature; it extends both the settings-typed and the plain
/// IPrineVanFeature so callers holding either interface can reach it.
/// </summary>
public interface IWebProtectionFeature : IPrineVanFeature<WebProtectionFeatureSettings>, IPrineVanFeature
{
    void SetLanguage(string language);
    void SetFeatureConfig(string config);
    bool StatsHaveChanges(ManglerCategory[] categories);
    Referrer[] GetReferrersList(ManglerCategory[] categories);
    ReferrerInfo[] GetReferrer(int refId);
    WebCategory[] GetCategories();
    /// <summary>
    /// The range comes as two DateTime values, and this contract does not say whether the bounds
    /// are inclusive.
    /// </summary>
    WebProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to);
    int[] GetCategoryIds(ManglerCategory[] categories);

    void SetCategoryEnable(ManglerCategory category, bool enabled);
    /// <summary>
    /// Unlike the next method, this one narrows the filter to one URL id under the referrer, with
    /// one enabled flag for every category in the array.
    /// </summary>
    void SetMultipleCategoriesReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories, bool enabled);
    void SetMultipleCategoriesReferrerFilter(int referrerId, ManglerCategory[] categories, bool enabled);
    void ClearFiltersByCategories(int referrerId, ManglerCategory[] categories);
    void ClearBlockedAttemptsByCategories(ManglerCategory[] categories);
    void ClearCategoriesStats(int referrerId, ManglerCategory[] categories);
    void ClearStats();
    void ClearFilters();
    /// <summary>
    /// Takes a number of days to keep, not a cutoff date.
    /// </summary>
    void ClearTTLHistory(int daysToKeep);
    void ToggleDeveloperEvents(bool enable);
    void ToggleExtendedErrorLogging(bool enable);
    /// <summary>
    /// Takes the same WebCategory type that GetCategories returns, which the alias at the top binds
    /// to the WebMonitor contracts type.
    /// </summary>
    void UpdateCategoryMapping(WebCategory[] categories);
}
