/*
 * Handles the three learn-more links on the ad and tracker blocker card. Each public method reads
 * its URL from remote configuration, publishes a button analytics event, then awaits opening that
 * URL in the browser.
 */
using BrareVan.LorbeRel.Shell.Abstractions;
using global::LorbeRel.Core.Interfaces.Settings;
using global::LorbeRel.Core.Enums;
using global::LorbeRel.Core.Models.Notifications;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdAndTrackerBlocker;

public class AdAndTrackerBlockerOffScreenCardViewModel
{
    private readonly IBrowser _browser;
    private readonly IRemoteConfigSettingsManager _remoteConfig;
    private readonly IEventFacade _eventFacade;

    public AdAndTrackerBlockerOffScreenCardViewModel(IBrowser browser, IRemoteConfigSettingsManager remoteConfig, IEventFacade eventFacade)
    {
        _browser = browser;
        _remoteConfig = remoteConfig;
        _eventFacade = eventFacade;
    }

    public async Task LearnMoreAdBlocker()
    {
        // The URL is fetched on every click rather than cached, so a remote configuration change
        // applies to the next click.
        var url = await _remoteConfig.GetAdAndTrackerBlockerLearnMoreUrl();
        SendAnalytics("ad_blocker_learn_more");
        await _browser.Open(url);
    }

    public async Task LearnMoreTrackerBlocker()
    {
        var url = await _remoteConfig.GetAdAndTrackerBlockerTrackerBlockerLearnMoreUrl();
        SendAnalytics("tracker_blocker_learn_more");
        await _browser.Open(url);
    }

    public async Task LearnMoreUrlCleaner()
    {
        var url = await _remoteConfig.GetAdAndTrackerBlockerUrlCleanerLearnMoreUrl();
        SendAnalytics("url_cleaner_learn_more");
        await _browser.Open(url);
    }

    /// <summary>
    /// Every event is a BUTTON item on the ad_and_tracker_blocker_index screen. The publish is not
    /// awaited, and it runs before the browser is opened.
    /// </summary>
    private void SendAnalytics(string itemName)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.BUTTON, itemName, "ad_and_tracker_blocker_index"));
    }
}
