/*
 * Groups the web protection command messages as immutable record structs. Each one carries only
 * the arguments of a single request: starting with an access token, stopping, toggling categories,
 * setting filters and language, clearing stats or history, and querying state, referrers, versions
 * or daily summaries. No handling logic lives here.
 */
using System;
using ThreatProtection.Contracts.WebProtection;

namespace ThreatProtection.Contracts.Commands;

public static class WebProtectionCommands
{
    public readonly record struct WebProtectionStart(string AccessToken);
    public readonly record struct WebProtectionStop;

    public readonly record struct SetCategoryEnabled(ManglerCategory CategoryId, bool Enabled);
    public readonly record struct WebProtectionSetFeatureConfig(string Config);
    public readonly record struct SetLanguage(string Language);
    /// <summary>
    /// Record equality compares the Categories array by reference, so two commands holding equal
    /// contents in separate arrays are not equal.
    /// </summary>
    public readonly record struct SetMultipleCategoriesReferrerUrlFilter(int ReferrerId, int UrlId, ManglerCategory[] Categories, bool Enabled);
    public readonly record struct SetMultipleCategoriesReferrerFilter(int ReferrerId, ManglerCategory[] Categories, bool Enabled);
    public readonly record struct ClearCategoriesStats(int ReferrerId, ManglerCategory[] Categories);
    public readonly record struct WebProtectionClearHistory;
    public readonly record struct SetAllCategoriesReferrerUrlFilter(int ReferrerId, ManglerCategory[] Categories, bool Enabled);
    public readonly record struct ClearStatsByCategories(ManglerCategory[] Categories);
    public readonly record struct GetWebProtectionState;
    /// <summary>
    /// Because of params, callers can list categories one by one, and passing none gives an empty
    /// array.
    /// </summary>
    public readonly record struct GetReferrers(DateTime StartDate, params ManglerCategory[] Categories);
    public readonly record struct GetReferrerInfo(int ReferrerId, DateTime StartDate, params ManglerCategory[] Categories);
    public readonly record struct GetWebProtectionCategories();
    public readonly record struct GetLibmanglerVersion();
    public readonly record struct GetDailySummary(DateTime From, DateTime To);
}
