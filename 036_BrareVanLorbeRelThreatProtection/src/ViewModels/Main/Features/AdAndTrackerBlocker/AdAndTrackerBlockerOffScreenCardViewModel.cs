/*
 * Backs the "learn more" links on the blocker card. Each action reads its URL from the current
 * remote configuration and records a button click under "ad_and_tracker_blocker_index". It then
 * opens the URL in the browser. The click is recorded before the browser call is awaited, so it is
 * logged whatever the browser does.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdAndTrackerBlocker;

public class AdAndTrackerBlockerOffScreenCardViewModel
{
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<RemoteConfig> _remoteConfig;
    private readonly IThreatProtectionAnalytics _analytics;

    public AdAndTrackerBlockerOffScreenCardViewModel(
        IBrowser browser,
        IOptionsMonitor<RemoteConfig> remoteConfig,
        IThreatProtectionAnalytics analytics)
    {
        _browser = browser;
        _remoteConfig = remoteConfig;
        _analytics = analytics;
    }

    public async Task LearnMoreAdBlocker()
    {
        // CurrentValue is read on every click, so changes to the remote configuration apply
        // without rebuilding this object.
        var url = _remoteConfig.CurrentValue.GetAdAndTrackerBlockerLearnMoreUrl.GetCurrent();

        SendAnalytics("ad_blocker_learn_more");

        await _browser.Open(url);
    }

    public async Task LearnMoreTrackerBlocker()
    {
        var url = _remoteConfig.CurrentValue.GetAdAndTrackerBlockerTrackerBlockerLearnMoreUrl.GetCurrent();

        SendAnalytics("tracker_blocker_learn_more");

        await _browser.Open(url);
    }

    public async Task LearnMoreUrlCleaner()
    {
        var url = _remoteConfig.CurrentValue.GetAdAndTrackerBlockerUrlCleanerLearnMoreUrl.GetCurrent();

        SendAnalytics("url_cleaner_learn_more");

        await _browser.Open(url);
    }

    /// <summary>
    /// Shares the screen name across the three actions; only the item name differs.
    /// </summary>
    private void SendAnalytics(string itemName)
    {
        _analytics.ButtonClicked(
            "ad_and_tracker_blocker_index",
            itemName);
    }
}
