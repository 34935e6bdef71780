/*
 * Drives the threat protection section of the dashboard. It shows four counters built from
 * ThreatProtectionStatistics events and a banner flag read from options each time the screen
 * activates. It also exposes commands that record a button-click analytics event and then open the
 * matching protection tab. Counters start at "0" and change only when Handle receives a statistics
 * update. All four commands are created once in the constructor through the command factory, each
 * wrapping one method below.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.UI.Commands;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Dashboard;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Dashboard;
public class ThreatProtectionViewModel : Screen, IUiEventHandler<ThreatProtectionStatistics>
{
    private readonly INavigationService _navigationService;
    private readonly ILogger<ThreatProtectionViewModel> _logger;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IDashboardThreatProtectionStateManager _stateManager;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    /// <summary>
    /// Counters are kept as display strings. Each setter below compares with ordinal string
    /// equality and returns early on an equal value, so repeated identical statistics raise no
    /// PropertyChanged.
    /// </summary>
    private string _maliciousFilesCount = "0";
    private string _vulnerableAppsCount = "0";
    private string _blockedWebsitesCount = "0";
    private string _blockedAdsCount = "0";
    private bool _isCrowdStrikeBannerVisible;

    public string MaliciousFilesCount
    {
        get => _maliciousFilesCount;
        set
        {
            if (string.Equals(_maliciousFilesCount, value, StringComparison.Ordinal))
            {
                return;
            }
            _maliciousFilesCount = value;
            NotifyOfPropertyChange(nameof(MaliciousFilesCount));
        }
    }

    public string VulnerableAppsCount
    {
        get => _vulnerableAppsCount;
        set
        {
            if (string.Equals(_vulnerableAppsCount, value, StringComparison.Ordinal))
            {
                return;
            }
            _vulnerableAppsCount = value;
            NotifyOfPropertyChange(nameof(VulnerableAppsCount));
        }
    }

    public string BlockedWebsitesCount
    {
        get => _blockedWebsitesCount;
        set
        {
            if (string.Equals(_blockedWebsitesCount, value, StringComparison.Ordinal))
            {
                return;
            }
            _blockedWebsitesCount = value;
            NotifyOfPropertyChange(nameof(BlockedWebsitesCount));
        }
    }

    public string BlockedAdsCount
    {
        get => _blockedAdsCount;
        set
        {
            if (string.Equals(_blockedAdsCount, value, StringComparison.Ordinal))
            {
                return;
            }
            _blockedAdsCount = value;
            NotifyOfPropertyChange(nameof(BlockedAdsCount));
        }
    }

    public ThreatProtectionViewModel(
        IThreatProtectionStateMachine stateMachine,
        ICommandFactory commandFactory,
        INavigationService navigationService,
        ILogger<ThreatProtectionViewModel> logger,
        IThreatProtectionAnalytics analytics,
        IDashboardThreatProtectionStateManager stateManager,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
    {
        StateMachine = stateMachine;

        _navigationService = navigationService;
        _logger = logger;
        _analytics = analytics;
        _stateManager = stateManager;
        _featureConfig = featureConfig;

        // Each command gets a name string and the method it runs. The methods take the command's
        // cancellation token but never read it.
        NavigateToAntiMalwareCommand = commandFactory.Create(
            "NavigateToAntiMalwareCommand",
            NavigateToAntiMalware);
        NavigateToAdvancedBrowsingProtectionCommand = commandFactory.Create(
            "NavigateToAdvancedBrowsingProtectionCommand",
            NavigateToAdvancedBrowsingProtection);
        NavigateToAdAndTrackerBlockerCommand = commandFactory.Create(
            "NavigateToAdAndTrackerBlockerCommand",
            NavigateToAdAndTrackerBlocker);
        ManageCommand = commandFactory.Create(
            "ManageCommand",
            Manage);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // CurrentValue is read on every activation, so a configuration change to the banner flag
        // shows only the next time the screen is activated.
        IsCrowdStrikeBannerVisible = _featureConfig.CurrentValue.ShowCrowdStrikeBanner;
        return base.OnActivateAsync(cancellationToken);
    }

    public IThreatProtectionStateMachine StateMachine { get; }

    public IAsyncRelayCommand NavigateToAntiMalwareCommand { get; }

    public IAsyncRelayCommand NavigateToAdvancedBrowsingProtectionCommand { get; }

    public IAsyncRelayCommand NavigateToAdAndTrackerBlockerCommand { get; }

    public IAsyncRelayCommand ManageCommand { get; }

    public bool IsCrowdStrikeBannerVisible
    {
        get => _isCrowdStrikeBannerVisible;
        set
        {
            // An unchanged value returns before NotifyOfPropertyChange, so re-activating with the
            // same flag raises nothing.
            if (_isCrowdStrikeBannerVisible == value)
            {
                return;
            }
            _isCrowdStrikeBannerVisible = value;
            NotifyOfPropertyChange(nameof(IsCrowdStrikeBannerVisible));
        }
    }

    /// <summary>
    /// Maps one statistics event onto the counters. Websites combine malicious sites and scam
    /// alerts, and ads combine ads and trackers. For example, 3 malicious sites plus 2 scam alerts
    /// sets BlockedWebsitesCount to "5". The setters then notify only for values that differ from
    /// the current text.
    /// </summary>
    public Task Handle(ThreatProtectionStatistics notification, CancellationToken cancellationToken)
    {
        MaliciousFilesCount = notification.DetectedMalwareCount.ToString();
        VulnerableAppsCount = notification.VulnerabilityDetectionAppsCount.ToString();
        BlockedWebsitesCount =
            (notification.WebProtectionStatistics.MaliciousWebsitesCount +
             notification.WebProtectionStatistics.ScamAndFraudAlertCount).ToString();
        BlockedAdsCount =
            (notification.WebProtectionStatistics.AdsCount +
             notification.WebProtectionStatistics.TrackersCount).ToString();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Records the click together with the anti-malware state read at that moment, then starts
    /// navigation without awaiting it. The dashboard passes true to the tab navigation, while the
    /// card view models pass false.
    /// </summary>
    private Task NavigateToAntiMalware(CancellationToken ct)
    {
        _analytics.ButtonClicked("dashboard_screen", "anti_malware_card", StateMachine.AntiMalwareState);
        _navigationService.NavigateToAntiMalwareTab(true).SafeIgnore();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Same order as above: analytics with the current advanced browsing protection state first,
    /// then un-awaited navigation with true.
    /// </summary>
    private Task NavigateToAdvancedBrowsingProtection(CancellationToken ct)
    {
        _analytics.ButtonClicked("dashboard_screen", "advanced_browsing_protection_card",
            StateMachine.AdvancedBrowsingProtectionState);
        _navigationService.NavigateToAdvancedBrowsingProtectionTab(true).SafeIgnore();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reports AdAndTrackerBlockerState at click time before opening the tab, following the same
    /// pattern as the other card commands.
    /// </summary>
    private Task NavigateToAdAndTrackerBlocker(CancellationToken ct)
    {
        _analytics.ButtonClicked("dashboard_screen", "ad_and_tracker_blocker_card",
            StateMachine.AdAndTrackerBlockerState);
        _navigationService.NavigateToAdAndTrackerBlockerTab(true).SafeIgnore();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Unlike the card commands, this one also logs a user-journey event before the analytics
    /// click. It opens the parent threat protection tab, with no argument and without awaiting.
    /// </summary>
    public Task Manage(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent("DashboardsThreatProtectionManageClicked");
        _analytics.ButtonClicked("dashboard_screen", "threat_protection_manage");
        _navigationService.NavigateToThreatProtectionTab().SafeIgnore();
        return Task.CompletedTask;
    }
}
