using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Core.Models.WebMonitor;
using ThreatProtectionService.PrineVan;
using ThreatProtectionService.PrineVan.WebProtection;
using ReferrerInfo = ThreatProtection.Contracts.WebMonitor.ReferrerInfo;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;

namespace ThreatProtectionService.Domain.Services.WebProtection;

/// <summary>
/// Web protection over the PrineVan web feature, with the rules of the standalone engine it replaces:
/// queries answer empty and changes are dropped while it is not running, and the app is told of history
/// changes while it runs.
/// </summary>
public sealed class WebProtectionPrineVan : IWebProtection
{
    private readonly IWebProtectionFeature _feature;
    private readonly IPrineVanManager _manager;
    private readonly IWebProtectionHistoryProvider _historyProvider;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly ILogger<WebProtectionPrineVan> _logger;

    public WebProtectionPrineVan(IWebProtectionFeature feature, IPrineVanManager manager,
        IWebProtectionHistoryProvider historyProvider, IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        ILogger<WebProtectionPrineVan> logger)
    {
        _feature = feature;
        _manager = manager;
        _historyProvider = historyProvider;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public bool IsStarted => _feature.IsRunning;

    public Task Initialize() => _feature.Initialize(CancellationToken.None);

    public async Task Start(string accessToken, CancellationToken ct)
    {
        if (string.IsNullOrEmpty(accessToken))
        {
            throw new InvalidOperationException("Provided token was null or empty").WithReason("Null Token");
        }

        _logger.LogInformation("Web protection - Starting");
        _manager.Guardian.SetApiToken(accessToken);
        var config = _featureConfig.CurrentValue;
        await _feature.Start(new WebProtectionFeatureSettings
        {
            DeveloperEventsEnabled = config.IsDeveloperEventsEnabled,
            ExtendedErrorLoggingEnabled = config.IsExtendedErrorLoggingEnabled
        }, ct);
        _feature.UpdateCategoryMapping(_feature.GetCategories());
        await _historyProvider.StartUpdateHistory(Enum.GetValues<ManglerCategory>(), StatsHaveChanged, ct);
    }

    public async Task Stop()
    {
        _historyProvider.StopUpdateHistory();
        await _feature.Stop(CancellationToken.None);
    }

    public Task Shutdown() => _feature.Shutdown();

    public Task<string> LibraryVersion() => _feature.GetVersion(CancellationToken.None);

    public IEnumerable<Referrer> GetReferrers(DateTime startDate, ManglerCategory[] categories) =>
        IsStarted ? _feature.GetReferrersList(categories).Where(r => r.Timestamp >= startDate).ToArray() : [];

    public IEnumerable<Referrer> GetReferrersLimited(DateTime startDate, int take, ManglerCategory[] categories) =>
        GetReferrers(startDate, categories).OrderByDescending(r => r.Timestamp).Take(take).ToArray();

    public bool StatsHaveChanged(ManglerCategory[] categories) => IsStarted && _feature.StatsHaveChanges(categories);

    public ReferrerInfo[] GetReferrerInfo(int referrerId, DateTime startDate, ManglerCategory[] categories) =>
        IsStarted ? InCategories(referrerId, categories) : [];

    public WebCategory[] GetCategories() => IsStarted ? _feature.GetCategories() : [];

    public void SetCategoryEnable(ManglerCategory category, bool enabled)
    {
        if (IsStarted)
        {
            _feature.SetCategoryEnable(category, enabled);
        }
    }

    public void ClearHistory()
    {
        if (!IsStarted)
        {
            _logger.LogInformation("Could not clear history - web protection is not running");
            return;
        }

        _feature.ClearStats();
        _feature.ClearFilters();
    }

    public void SetFeatureConfig(string config) => _feature.SetFeatureConfig(config);

    public void SetLanguage(string language) => _feature.SetLanguage(language);

    public void SetMultipleCategoriesReferrerUrlFilter(int referrerId, int urlId, ManglerCategory[] categories, bool enabled)
    {
        if (!IsStarted)
        {
            return;
        }

        // A urlId of 0 means no specific URL, so the filter applies to the whole referrer.
        if (urlId != 0)
        {
            _feature.SetMultipleCategoriesReferrerUrlFilter(referrerId, urlId, categories, enabled);
        }
        else
        {
            _feature.SetMultipleCategoriesReferrerFilter(referrerId, categories, enabled);
        }
    }

    public void SetMultipleCategoriesReferrerFilter(int referrerId, ManglerCategory[] categories, bool enabled)
    {
        if (IsStarted)
        {
            _feature.SetMultipleCategoriesReferrerFilter(referrerId, categories, enabled);
        }
    }

    public void SetAllCategoriesReferrerUrlFilter(int referrerId, ManglerCategory[] categories, bool enabled)
    {
        if (!IsStarted)
        {
            return;
        }

        foreach (var url in InCategories(referrerId, categories).SelectMany(info => info.Urls).ToList())
        {
            _feature.SetMultipleCategoriesReferrerUrlFilter(referrerId, url.UrlId, categories, enabled);
        }
    }

    public void ClearCategoriesStats(int referrerId, ManglerCategory[] categories)
    {
        if (!IsStarted)
        {
            return;
        }

        _feature.ClearFiltersByCategories(referrerId, categories);
        _feature.ClearCategoriesStats(referrerId, categories);
    }

    public void ClearStatsByCategories(ManglerCategory[] categories)
    {
        if (!IsStarted)
        {
            return;
        }

        foreach (var referrer in _feature.GetReferrersList(categories))
        {
            if (InCategories(referrer.ReferrerId, categories).Length > 0)
            {
                ClearCategoriesStats(referrer.ReferrerId, categories);
            }
        }

        _feature.ClearBlockedAttemptsByCategories(categories);
    }

    public WebProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to) => _feature.GetDailySummaries(from, to);

    private ReferrerInfo[] InCategories(int referrerId, ManglerCategory[] categories) =>
        _feature.GetReferrer(referrerId).Where(info => categories.Contains(info.Category.ToManglerCategory())).ToArray();
}
