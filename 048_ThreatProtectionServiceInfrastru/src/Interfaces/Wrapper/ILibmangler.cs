/*
 * Wrapper over a web-category filtering library. It covers lifecycle (Init, Start, Stop, Shutdown)
 * and settings for token, feature config, language and endpoint. It also covers category enabling,
 * referrer and URL filter rules, statistics and referrer queries, and clearing filters, blocked
 * attempts, stats and history. Many calls take a ManglerCategory array to limit them to specific
 * categories.
 */
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Models.WebMonitor;
using ThreatProtectionService.Core.Models.WebProtection;
using System;
using System.Collections.Generic;

namespace ThreatProtectionService.Infrastructure.Interfaces.Wrapper;

public interface ILibmangler
{
    void Start();

    void Stop();

    void Shutdown();

    /// <summary>
    /// Takes the config location, update interval, analytics database path, app version and name,
    /// and a production flag.
    /// </summary>
    void Init(string configLocation, int updateInterval, string analyticsDatabasePath, string appVersion,
        string appName, bool isProd);

    /// <summary>
    /// Lets callers check whether Init has already run.
    /// </summary>
    bool IsInitialized();

    void SetToken(string token);

    void SetFeatureConfig(string config);

    void SetLanguage(string language);

    void SetEndpoint(string apiEndpoint);

    WebCategory[] GetCategories();

    Count GetStatsCounters(ManglerCategory[] categories);

    List<HourlyCategoryStats> GetHourlyStats(DateTime from, DateTime to);

    void SetCategoryEnable(ManglerCategory category, bool enabled);

    /// <summary>
    /// Sets a filter state for one URL under one referrer, both given as integer ids.
    /// </summary>
    void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state);

    void SetMultipleCategoriesReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories, bool enabled);

    /// <summary>
    /// Applies one state to every URL of a referrer, while SetReferrerFilter targets the referrer
    /// itself.
    /// </summary>
    void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state);

    void SetReferrerFilter(int referrerId, ReferrerFilterState state);

    void SetMultipleCategoriesReferrerFilter(int referrerId, ManglerCategory[] categories, bool enabled);

    void ClearFilters();

    void ClearFilters(int referrerId);

    void ClearFiltersByCategories(int referrerId, ManglerCategory[] categories);

    void ClearBlockedAttempts();

    void ClearBlockedAttemptsByCategories(ManglerCategory[] categories);

    void ClearStats();

    void ClearStats(int referrerId);

    void ClearCategoriesStats(int referrerId, ManglerCategory[] categories);

    /// <summary>
    /// Keeps only the most recent daysToKeep days of TTL history.
    /// </summary>
    void ClearTTLHistory(int daysToKeep);

    string Version();

    void ToggleDeveloperEvents(bool enable);

    void ToggleExtendedErrorLogging(bool enable);

    void SetCallbackLevel(InternalLogLevel level);

    /// <summary>
    /// Installs the library's token-renewal callback, and EnableTokenSelfHealing switches on
    /// automatic token recovery.
    /// </summary>
    void SetRenewTokenCallback();

    void EnableTokenSelfHealing();

    int[] GetCategoryIds(ManglerCategory[] categories);

    /// <summary>
    /// Lets callers skip refetching statistics when nothing changed for the given categories.
    /// </summary>
    bool StatsHaveChanged(ManglerCategory[] categories);

    Referrer[] GetReferrersList(ManglerCategory[] categories);

    ReferrerInfo[] GetReferrer(int referrerId);

    void UpdateCategoryMapping(WebCategory[] categories);
}
