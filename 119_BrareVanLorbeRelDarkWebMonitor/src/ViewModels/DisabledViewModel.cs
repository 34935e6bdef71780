/*
 * Screen shown while the dark web monitor is disabled. Its enable command marks the view busy,
 * records analytics, and asks the manager to enable the feature. It then forces state refreshes
 * until the effective state is no longer false or retries run out. It also tracks whether the pro
 * variant applies, re-reading access status at construction and on each state-update notification.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using Polly;
using Polly.Retry;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

internal class DisabledViewModel : Screen, IUiEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ILogger<DisabledViewModel> _logger;
    private readonly IDarkWebMonitorAccessStatus _featureAccessStatus;

    /// <summary>
    /// Retries only when the result is exactly false; true or null ends the loop. Waits grow
    /// exponentially from one second, with jitter, for up to five retries, so there are at most six
    /// attempts in total. The injected TimeProvider drives these delays.
    /// </summary>
    private readonly ResiliencePipeline<bool?> _refreshRetryPipeline;

    private bool _isBusy;
    private bool _isProVariant;

    public DisabledViewModel(
        ICommandFactory commandFactory,
        IDarkWebMonitorManager darkWebMonitorManager,
        IBridaLiaAnalytics analytics,
        ILogger<DisabledViewModel> logger,
        IDarkWebMonitorAccessStatus featureAccessStatus,
        TimeProvider timeProvider)
    {
        _darkWebMonitorManager = darkWebMonitorManager;
        _analytics = analytics;
        _logger = logger;
        _featureAccessStatus = featureAccessStatus;

        _refreshRetryPipeline = new ResiliencePipelineBuilder<bool?>
        {
            TimeProvider = timeProvider,
        }.AddRetry(new RetryStrategyOptions<bool?>
        {
            ShouldHandle = new PredicateBuilder<bool?>()
                .HandleResult(enabled => enabled == false),
            BackoffType = DelayBackoffType.Exponential,
            Delay = TimeSpan.FromSeconds(1),
            MaxRetryAttempts = 5,
            UseJitter = true,
        }).Build();

        EnableCommand = commandFactory.Create(
            nameof(OnDarkWebMonitorToggled),
            OnDarkWebMonitorToggled);

        // Sets the initial value here, because later values come only from
        // DarkWebMonitorStateUpdated notifications.
        IsProVariant = _featureAccessStatus.IsProEnabledForUser;
    }

    public IAsyncRelayCommand EnableCommand { get; }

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
            // The parameterless call takes the property name from the caller, so this notifies for
            // IsBusy.
            NotifyOfPropertyChange();
        }
    }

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

    public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken ct)
    {
        IsProVariant = _featureAccessStatus.IsProEnabledForUser;

        return Task.CompletedTask;
    }

    private async Task OnDarkWebMonitorToggled(CancellationToken ct)
    {
        // The finally block clears the busy flag even when enabling throws or is cancelled, so the
        // view is never left locked.
        IsBusy = true;

        try
        {
            PublishTrackingEvents();
            await EnableFeature(ct);
        }
        finally
        {
            IsBusy = false;
        }
    }

    private async Task EnableFeature(CancellationToken ct)
    {
        // When the enable request fails, the error is logged and the refresh loop is skipped.
        if (!await _darkWebMonitorManager.TryEnableFeature().ConfigureAwait(false))
        {
            _logger.LogError("Failed to enable Dark Web Monitor feature");
            return;
        }

        // Each attempt forces a refresh and then reads the effective state. The refresh call's own
        // result is not checked, so only the state value decides whether to retry. The token
        // passed in can cancel the waits between attempts.
        var refreshedEnabled = await _refreshRetryPipeline.ExecuteAsync(
            async _ =>
            {
                await _darkWebMonitorManager.TryForceRefreshState().ConfigureAwait(false);
                return _darkWebMonitorManager.CurrentState.EffectiveIsEnabled;
            },
            ct).ConfigureAwait(false);
        // A null state after retrying is not logged; only an explicit false counts as still
        // disabled.
        if (refreshedEnabled == false)
        {
            _logger.LogWarning("Dark Web Monitor is still disabled on Core API side after the retry flow");
        }
    }

    private void PublishTrackingEvents()
    {
        _logger.LogUserJourneyEvent("EnableDarkWebMonitorClicked");
        // Analytics click with a fixed screen and button identifier and no extra data.
        _analytics.ButtonClicked(
            "DWM_homeScreen",
            "enable_DWM",
            null);
    }
}
