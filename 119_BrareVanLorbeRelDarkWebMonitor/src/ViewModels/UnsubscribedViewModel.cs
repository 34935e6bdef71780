/*
 * Backs the view shown to users without a subscription, with a button that opens the configured
 * select-plan page. IsProVariant is computed from access status in the constructor and recomputed
 * on every DarkWebMonitorStateUpdated message, so the view's variant follows changes in access. A
 * click logs the blocked activation and records analytics, then opens the URL.
 */
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

internal class UnsubscribedViewModel : Screen, IEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ILogger<UnsubscribedViewModel> _logger;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IDarkWebMonitorAccessStatus _featureAccessStatus;
    private bool _isBusy;

    public UnsubscribedViewModel(
        IBridaLiaAnalytics analytics,
        ILogger<UnsubscribedViewModel> logger,
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        ICommandFactory commandFactory,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IDarkWebMonitorAccessStatus featureAccessStatus)
    {
        _analytics = analytics;
        _logger = logger;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _remoteConfig = remoteConfig;
        _featureAccessStatus = featureAccessStatus;
        SelectPlanCommand = commandFactory.Create(nameof(OnSelectPlanClicked), OnSelectPlanClicked);
        // True when a Pro upgrade is required or Pro is already enabled; Handle repeats this
        // expression, and the two must stay in step.
        IsProVariant = _featureAccessStatus.IsProUpgradeRequired || _featureAccessStatus.IsProEnabledForUser;
    }

    public ICommand SelectPlanCommand { get; }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (_isBusy == value)
            {
                return;
            }

            _isBusy = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Changed only through the private setter, which the constructor and Handle call.
    /// </summary>
    private bool _isProVariant;
    public bool IsProVariant
    {
        get => _isProVariant;
        private set
        {
            if (_isProVariant == value)
            {
                return;
            }

            _isProVariant = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// IsBusy brackets the work and is reset in finally, so a failed launch does not leave the
    /// button busy.
    /// </summary>
    public async Task OnSelectPlanClicked(CancellationToken cancellationToken)
    {
        IsBusy = true;

        try
        {
            PublishTrackingEvents();

            await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSelectPlanUrl);
        }
        finally
        {
            IsBusy = false;
        }
    }

    private void PublishTrackingEvents()
    {
        // Written on each click, before the journey and analytics events.
        _logger.LogInformation("Dark Web Monitor activation blocked. Reason: user does not have subscription");

        _logger.LogUserJourneyEvent("SelectPlanClicked");
        _analytics.ButtonClicked("DWM_homeScreen", "buy_subscription");
    }

    /// <summary>
    /// The notification's content is not read; the message only triggers a recheck of access
    /// status.
    /// </summary>
    public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        IsProVariant = _featureAccessStatus.IsProUpgradeRequired || _featureAccessStatus.IsProEnabledForUser;

        return Task.CompletedTask;
    }
}
