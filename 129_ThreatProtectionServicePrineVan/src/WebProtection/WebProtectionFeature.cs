/*
 * Wraps the SDK web-protection object behind IWebProtectionFeature and translates between
 * ManglerCategory values and the numeric category IDs the SDK takes. OnInitialize enables web
 * protection with a fixed driver name and installs the driver. OnStart starts the object and
 * applies settings, which OnSettingsChanged also reapplies, and OnStop stops it and clears the
 * web-protection flag in the state registry. Category translation depends on _categoryMapping,
 * which starts empty and is filled only by UpdateCategoryMapping. Until that call, category-based
 * methods send an empty ID array and SetCategoryEnable logs an error and returns. SDK results are
 * converted through PrineVanWebProtectionMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Core.Models.WebMonitor;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;
using ThreatProtectionService.PrineVan.Configuration;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Infrastructure.States;
using PrineVanSDK = PrineVan;

namespace ThreatProtectionService.PrineVan.WebProtection;

public sealed class WebProtectionFeature
    : PrineVanFeatureBase<PrineVanSDK.WebProtection, WebProtectionFeatureSettings>, IWebProtectionFeature
{
    /// <summary>
    /// Driver name passed to EnableWebProtection during OnInitialize.
    /// </summary>
    private const string DriverName = "travis";

    private readonly IHourlyStatsAggregator _hourlyStatsAggregator;
    private readonly ILogger<WebProtectionFeature> _log;
    private readonly IPrineVanFeatureStateRegistry _prineVanFeatureStateRegistry;
    /// <summary>
    /// Maps each ManglerCategory to the SDK's numeric category ID. UpdateCategoryMapping replaces
    /// it as a whole, and GetReferrer also passes it to the mapper.
    /// </summary>
    private Dictionary<ManglerCategory, int> _categoryMapping;

    public WebProtectionFeature(IPrineVanManager prineVanAdapter,
        IDeveloperAnalytics developerAnalytics,
        IHourlyStatsAggregator hourlyStatsAggregator,
        IStateRegistry stateRegistry,
        ILogger<WebProtectionFeature> log,
        IPrineVanFeatureStateRegistry prineVanFeatureStateRegistry)
        : base(prineVanAdapter, log, stateRegistry, developerAnalytics)
    {
        _hourlyStatsAggregator = hourlyStatsAggregator;
        _log = log;
        _prineVanFeatureStateRegistry = prineVanFeatureStateRegistry;

        _categoryMapping = new Dictionary<ManglerCategory, int>();
    }

    protected override string StateKey => "tp.WebProtection.PrineVan";

    protected override Task<string> GetVersion(PrineVanSDK.Version guardian)
    {
        return Task.FromResult(guardian.ManglerLibrary);
    }

    protected override Task<PrineVanSDK.WebProtection> OnInitialize(PrineVanSDK.PrineVan guardian)
    {
        var feature = guardian.EnableWebProtection(DriverName);
        // The driver is installed right after enabling, before the object is returned.
        feature.InstallDriver();
        return Task.FromResult(feature);
    }

    protected override Task OnDisable(PrineVanSDK.WebProtection feature)
    {
        feature.Disable();
        return Task.CompletedTask;
    }

    protected override async Task OnStart(PrineVanSDK.WebProtection feature, WebProtectionFeatureSettings settings)
    {
        feature.Start();
        // Settings are applied after Start; ApplySettings reaches the SDK through
        // GetFeatureOrThrow, not through the feature parameter.
        await ApplySettings(settings);
    }

    protected override Task OnStop(PrineVanSDK.WebProtection feature)
    {
        feature.Stop();
        // Clears the overall web-protection flag in the registry after the SDK feature has
        // stopped.
        _prineVanFeatureStateRegistry.SetWebProtection(false);
        return Task.CompletedTask;
    }

    protected override Task OnSettingsChanged(PrineVanSDK.WebProtection feature,
        WebProtectionFeatureSettings settings)
    {
        return ApplySettings(settings);
    }

    private Task ApplySettings(WebProtectionFeatureSettings settings)
    {
        ToggleDeveloperEvents(settings.DeveloperEventsEnabled);
        // Extended logging is on only when developer events are also on. For example,
        // DeveloperEventsEnabled=false with ExtendedErrorLoggingEnabled=true yields false, so
        // extended logging is disabled.
        ToggleExtendedErrorLogging(settings.DeveloperEventsEnabled && settings.ExtendedErrorLoggingEnabled);

        return Task.CompletedTask;
    }

    public void SetLanguage(string language)
    {
        GetFeatureOrThrow().SetLang(language);
    }

    public void SetFeatureConfig(string config)
    {
        GetFeatureOrThrow().SetFeatureConfig(config);
    }

    public Referrer[] GetReferrersList(ManglerCategory[] categories)
    {
        return PrineVanWebProtectionMapper.MapArray(
            GetFeatureOrThrow().StatsGetReferersList(ConvertCategoryNamesToIds(categories))
            ?? Array.Empty<PrineVanSDK.RefererUpdateInfo>());
    }

    public ReferrerInfo[] GetReferrer(int refId)
    {
        return PrineVanWebProtectionMapper.Map(
            GetFeatureOrThrow().StatsGetReferer((uint)refId),
            _categoryMapping);
    }

    public WebCategory[] GetCategories()
    {
        return PrineVanWebProtectionMapper.MapArray(
            GetFeatureOrThrow().CategoriesGet()
            ?? Array.Empty<PrineVanSDK.WebCategory>());
    }

    public WebProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to)
    {
        var fromUnix = ToUnixTimestamp(from);
        var toUnix = ToUnixTimestamp(to);
        // Both bounds go to the SDK as UTC Unix seconds. The hourly counts are then grouped into
        // daily summaries, using a category list fetched from the SDK again through GetCategories.
        var detectedCount = GetFeatureOrThrow().StatsGetHourlyDetectedCount(fromUnix, toUnix);
        var hourlyStats = PrineVanWebProtectionMapper.Map(detectedCount);
        return _hourlyStatsAggregator.Aggregate(hourlyStats, GetCategories());
    }

    public int[] GetCategoryIds(ManglerCategory[] categories)
    {
        // Categories missing from the mapping are dropped, so the result can be shorter than the
        // input. For example, [A, B] with only A mapped to 5 gives [5]. Duplicate inputs give
        // duplicate IDs.
        return categories.Where(_categoryMapping.ContainsKey).Select(key => _categoryMapping[key]).ToArray();
    }

    public void SetCategoryEnable(ManglerCategory category, bool enabled)
    {
        // An unmapped category stops here after logging, so neither the SDK nor the state registry
        // changes.
        if (!_categoryMapping.TryGetValue(category, out var categoryId))
        {
            _log.LogError("Missing category. Cannot toggle category {Category} to {Enabled}", category, enabled);
            return;
        }

        GetFeatureOrThrow().CategoriesSetEnable((uint)categoryId, enabled);
        // The per-category registry flag is updated only after the SDK call returns.
        _prineVanFeatureStateRegistry.SetWebProtection(category, enabled);
    }

    public void SetMultipleCategoriesReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories,
        bool enabled)
    {
        GetFeatureOrThrow().UserFilterSetMultipleCategoriesForUrl((uint)referrerId, (uint)urlId,
            ConvertCategoryNamesToIds(categories), enabled);
    }

    public void SetMultipleCategoriesReferrerFilter(int referrerId, ManglerCategory[] categories, bool enabled)
    {
        GetFeatureOrThrow().UserFilterSetMultipleCategoriesForReferrer((uint)referrerId,
            ConvertCategoryNamesToIds(categories), enabled);
    }

    public void ClearFiltersByCategories(int referrerId, ManglerCategory[] categories)
    {
        GetFeatureOrThrow().UserFilterClearCategoriesForOne((uint)referrerId, ConvertCategoryNamesToIds(categories));
    }

    public void ClearBlockedAttemptsByCategories(ManglerCategory[] categories)
    {
        GetFeatureOrThrow().StatsClearBlockedAttemptsByCategories(ConvertCategoryNamesToIds(categories));
    }

    public void ClearCategoriesStats(int referrerId, ManglerCategory[] categories)
    {
        GetFeatureOrThrow().StatsClearCategoriesForOne((uint)referrerId, ConvertCategoryNamesToIds(categories));
    }

    public void ClearStats()
    {
        GetFeatureOrThrow().StatsClear();
    }

    public void ClearFilters()
    {
        GetFeatureOrThrow().UserFilterClear();
    }

    public void ClearTTLHistory(int daysToKeep)
    {
        // daysToKeep is cast to uint the same way as the referrer IDs above.
        GetFeatureOrThrow().StatsClearTtl((uint)daysToKeep);
    }

    public void ToggleDeveloperEvents(bool enable)
    {
        if (enable)
        {
            GetFeatureOrThrow().EnableErrorLogging();
        }
        else
        {
            GetFeatureOrThrow().DisableErrorLogging();
        }
    }

    public void ToggleExtendedErrorLogging(bool enable)
    {
        if (enable)
        {
            GetFeatureOrThrow().EnableExtendedErrorLogging();
        }
        else
        {
            GetFeatureOrThrow().DisableExtendedErrorLogging();
        }
    }

    public bool StatsHaveChanges(ManglerCategory[] categories)
    {
        return GetFeatureOrThrow().StatsHaveChanges(ConvertCategoryNamesToIds(categories));
    }

    public void UpdateCategoryMapping(WebCategory[] categories)
    {
        // Builds a new dictionary and swaps it in rather than editing the old one. If two entries
        // convert to the same ManglerCategory, the later Id wins.
        _categoryMapping = new Dictionary<ManglerCategory, int>(categories.Length);

        foreach (var category in categories)
        {
            _categoryMapping[category.Category.ToManglerCategory()] = category.Id;
        }
    }

    private uint[] ConvertCategoryNamesToIds(ManglerCategory[] categories)
    {
        // IDs come from GetCategoryIds, so unmapped categories are left out, and each ID is cast
        // to uint for the SDK.
        return Array.ConvertAll(GetCategoryIds(categories), x => (uint)x);
    }

    private static long ToUnixTimestamp(DateTime dt)
    {
        // Converts to UTC first, so a Local or Unspecified kind is shifted by the local offset.
        // For example, 1970-01-02 00:00 UTC gives 86400.
        return new DateTimeOffset(dt.ToUniversalTime()).ToUnixTimeSeconds();
    }
}
