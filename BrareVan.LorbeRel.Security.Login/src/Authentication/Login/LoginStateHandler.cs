/*
 * Tracks the login flow's status and opens the troubleshooting modal when a login stays in
 * progress too long. LoginAttempted and LoginInitialized set Connecting and start a one-shot
 * dispatcher timer. The success events (AuthSuccess, LoginFlowBrowserOpened) and failure events
 * (LoginError, LoginFlowBrowserIssue) stop the timer and set the final status. If the timer fires
 * first, the presenter shows the modal as Connecting; a later success closes it, and a later
 * non-startup failure switches it to FailedToConnect. Every handler works on the same timer and
 * its Tick subscription.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;
using BrareVan.LorbeRel.Security.Messages.Login;
using LoginAttempted = BrareVan.LorbeRel.Security.Contracts.Messages.Login.LoginAttempted;
using LoginFlowBrowserIssue = BrareVan.LorbeRel.Security.Contracts.Messages.Login.LoginFlowBrowserIssue;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

/// <summary>
/// Publishes LoginStatus values based on app's login status events.
/// </summary>
public class LoginStateHandler :
    ILoginStateHandler,
    INotifyPropertyChanged,
    IEventHandler<LoginAttempted>,
    IEventHandler<LoginInitialized>,
    IEventHandler<LoginError>,
    IEventHandler<LoginFlowBrowserIssue>,
    IEventHandler<AuthSuccess>,
    IEventHandler<LoginFlowBrowserOpened>
{
    private readonly ILoginTroubleshootingModalPresenter _loginTroubleshootingModalPresenter;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<LoginFeatureConfig> _featureConfig;
    private readonly ILogger<LoginStateHandler> _logger;
    private readonly DispatcherTimer _timer;

    /// <summary>
    /// Gets the current login status.
    /// </summary>
    public LoginStatus LoginStatus { get; private set; }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    public LoginStateHandler(
        ILoginTroubleshootingModalPresenter loginTroubleshootingModalPresenter,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<LoginFeatureConfig> featureConfig,
        ILogger<LoginStateHandler> logger)
    {
        _loginTroubleshootingModalPresenter = loginTroubleshootingModalPresenter;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _logger = logger;
        // Bound to the application dispatcher so ticks run on the UI thread; the delay is read
        // from configuration only once, here, so later changes to it do not affect this instance.
        _timer = new DispatcherTimer(DispatcherPriority.Background, System.Windows.Application.Current.Dispatcher)
        {
            Interval = TimeSpan.FromMilliseconds(featureConfig.CurrentValue.LoginTroubleShootingDelayInMs)
        };
    }

    public Task Handle(LoginAttempted notification, CancellationToken cancellationToken)
    {
        return LoginInit();
    }

    public Task Handle(LoginInitialized notification, CancellationToken cancellationToken)
    {
        return LoginInit();
    }

    public async Task Handle(LoginError notification, CancellationToken cancellationToken)
    {
        // Only errors whose origin is Startup produce StartupFailure; every other origin counts as
        // a failed connection.
        await LoginFailed(isStartup: notification.Origin == LoginErrorOrigin.Startup);
    }

    public async Task Handle(LoginFlowBrowserIssue notification, CancellationToken cancellationToken)
    {
        await LoginFailed(isStartup: false);
    }

    public async Task Handle(AuthSuccess notification, CancellationToken cancellationToken)
    {
        await LoginSuccess();
    }

    public async Task Handle(LoginFlowBrowserOpened notification, CancellationToken cancellationToken)
    {
        await LoginSuccess();
    }

    private Task LoginInit()
    {
        // Removing before adding keeps exactly one subscription when both LoginAttempted and
        // LoginInitialized arrive for the same attempt, so a single tick shows the modal only
        // once.
        _timer.Tick -= OnTimerTick;
        _timer.Tick += OnTimerTick;
        _timer.Start();
        LoginStatus = LoginStatus.Connecting;
        return Task.CompletedTask;
    }

    private async Task LoginSuccess()
    {
        // Stopping the timer and unsubscribing means a pending tick cannot open the modal after
        // the login has already finished.
        _timer.Stop();
        _timer.Tick -= OnTimerTick;
        LoginStatus = LoginStatus.NotInitiated;

        if (_loginTroubleshootingModalPresenter.IsModalOpen())
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("troubleshooting_modal_closed_by_login_success");
            await _loginTroubleshootingModalPresenter.CloseModal();
        }
    }

    private async Task LoginFailed(bool isStartup)
    {
        _timer.Stop();
        _timer.Tick -= OnTimerTick;
        // For example, a LoginError from Startup sets StartupFailure and leaves any open modal
        // untouched, while a browser issue sets FailedToConnect and switches an open modal to that
        // status.
        LoginStatus = isStartup ? LoginStatus.StartupFailure : LoginStatus.FailedToConnect;

        if (!isStartup && _loginTroubleshootingModalPresenter.IsModalOpen())
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("troubleshooting_modal_transitioned_to_failure");
            await _loginTroubleshootingModalPresenter.ShowModalOrUpdateModal(LoginStatus.FailedToConnect);
        }
    }

    private void OnTimerTick(object? sender, EventArgs e)
    {
        // The timer is one-shot: with the default 4000 ms, a login still connecting four seconds
        // after it began gets one tick, and a later LoginAttempted or LoginInitialized arms it
        // again.
        _timer.Stop();
        _timer.Tick -= OnTimerTick;
        // The feature flag is checked at tick time, so with it disabled the timer still runs but
        // no modal is shown.
        if (!_featureConfig.CurrentValue.IsLoginTroubleShootingEnabled)
        {
            return;
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent("troubleshooting_modal_opened_by_slow_login");
        // Not awaited because this event handler returns void; the task is passed to SafeIgnore
        // together with the logger.
        _loginTroubleshootingModalPresenter.ShowModalOrUpdateModal(LoginStatus.Connecting).SafeIgnore(_logger);
    }
}
