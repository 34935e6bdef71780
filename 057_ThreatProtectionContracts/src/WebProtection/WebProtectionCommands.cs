/*
 * Declares immutable value-type messages nested in one static class, each holding just the values
 * its positional parameters list; the ones declared without parameters carry no data at all.
 */
using System;

namespace ThreatProtection.Contracts.WebProtection;

public static class WebProtectionCommands
{
    public readonly record struct WebProtectionStart(string AccessToken);
    /// <summary>
    /// With no fields, every instance of this message equals every other, so only its type tells it
    /// apart.
    /// </summary>
    public readonly record struct WebProtectionStop;
    public readonly record struct SetCategoryEnabled(ManglerCategory CategoryId, bool Enabled);
    public readonly record struct WebProtectionSetFeatureConfig(string Config);
    public readonly record struct SetLanguage(string Language);
    /// <summary>
    /// Generated equality compares the Categories array by reference, so two messages holding
    /// separate arrays with the same contents are unequal.
    /// </summary>
    public readonly record struct SetMultipleCategoriesReferrerUrlFilter(int ReferrerId, int UrlId, ManglerCategory[] Categories, bool Enabled);
    public readonly record struct SetMultipleCategoriesReferrerFilter(int ReferrerId, ManglerCategory[] Categories, bool Enabled);
    public readonly record struct ClearCategoriesStats(int ReferrerId, ManglerCategory[] Categories);
    public readonly record struct WebProtectionClearHistory;
    public readonly record struct SetAllCategoriesReferrerUrlFilter(int ReferrerId, ManglerCategory[] Categories, bool Enabled);
    public readonly record struct ClearStatsByCategories(ManglerCategory[] Categories);
    public readonly record struct GetWebProtectionState;
    /// <summary>
    /// Because of params, callers may list categories inline or pass none, which yields an empty
    /// array.
    /// </summary>
    public readonly record struct GetReferrers(DateTime StartDate, params ManglerCategory[] Categories);
    public readonly record struct GetReferrersLimited(DateTime StartDate, int Take, ManglerCategory[] Categories);
    public readonly record struct GetReferrerInfo(int ReferrerId, DateTime StartDate, params ManglerCategory[] Categories);
    public readonly record struct GetWebProtectionCategories;
    public readonly record struct GetLibmanglerVersion;
    public readonly record struct GetWebProtectionDailySummary(DateTime From, DateTime To);
    /// <summary>
    /// The message keeps the caller's array itself, so later writes to that array show through it.
    /// </summary>
    public readonly record struct WebStatsHaveChanged(ManglerCategory[] Categories);
}
