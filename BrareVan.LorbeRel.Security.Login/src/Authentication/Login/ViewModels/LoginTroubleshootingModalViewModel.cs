/*
 * Backs the login troubleshooting dialog. It holds a login status that outside code sets through
 * SetStatus, and it exposes commands for the view to bind to. Every command except TryAgain first
 * reports a developer analytics event and then acts: it retries the login browser, cancels the
 * offline recovery wait and closes, launches diagnostics, or opens a localized help link. Help
 * links are read from the current remote config on each click. The support link goes through the
 * TrustPass URL provider before the browser opens it, while the learn-more link is opened as read.
 * An empty link is reported as a warning and nothing opens.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;

public class LoginTroubleshootingModalViewModel : Screen
{
    private readonly IDiagnosticsLauncher _diagnosticsLauncher;
    private readonly IBrowser _browser;
    private readonly IAuthenticationFlowService _authenticationFlowService;
    private readonly INoNetRecoveryWaiter _noNetRecoveryWaiter;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    /// <summary>
    /// Read through CurrentValue at click time, so a config change takes effect without rebuilding
    /// the dialog.
    /// </summary>
    private readonly IOptionsMonitor<RemoteConfigDto> _featureConfig;
    private LoginStatus _loginStatus;
    public LoginStatus LoginStatus
    {
        get => _loginStatus;
        private set
        {
            // Setting the same status again raises no PropertyChanged, so bindings are not
            // refreshed for nothing.
            if (_loginStatus == value)
            {
                return;
            }
            _loginStatus = value;
            NotifyOfPropertyChange();
        }
    }
        
    public ICommand TryAgainCommand { get; }
    
    public ICommand CancelNoNetCheckCommand { get; }
        
    public ICommand OpenDiagnosticsCommand { get; }
        
    public ICommand OpenLearnMoreCommand { get; }
        
    public ICommand OpenSupportCommand { get; }
        
    public ICommand CloseCommand { get; }

    public LoginTroubleshootingModalViewModel(
        IDiagnosticsLauncher diagnosticsLauncher,
        IBrowser browser,
        IAuthenticationFlowService authenticationFlowService,
        INoNetRecoveryWaiter noNetRecoveryWaiter,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<RemoteConfigDto> featureConfig,
        ITrustPassUrlProvider trustPassUrlProvider)
    {
        _diagnosticsLauncher = diagnosticsLauncher;
        _browser = browser;
        _authenticationFlowService = authenticationFlowService;
        _noNetRecoveryWaiter = noNetRecoveryWaiter;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _trustPassUrlProvider = trustPassUrlProvider;
        
        // With default options, an AsyncRelayCommand reports it cannot execute while its task
        // runs, so a second click during a run does not start another one.
        TryAgainCommand = new AsyncRelayCommand(TryAgain);
        CancelNoNetCheckCommand = new AsyncRelayCommand(CancelNoNetCheck);
        OpenDiagnosticsCommand = new RelayCommand(OpenDiagnostics);
        OpenLearnMoreCommand = new AsyncRelayCommand(OpenLearnMoreLink);
        OpenSupportCommand = new AsyncRelayCommand(OpenSupport);
        CloseCommand = new AsyncRelayCommand(Close);
    }

    /// <summary>
    /// The setter is private, so this method is the only way code outside the class changes the
    /// displayed status.
    /// </summary>
    public void SetStatus(LoginStatus status)
    {
        LoginStatus = status;
    }

    /// <summary>
    /// Public so callers can close the dialog directly as well as through CloseCommand; the
    /// analytics event is sent before the close is attempted.
    /// </summary>
    public async Task Close()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "troubleshooting_modal_closed_manually",
            LogLevel.Information);
        await TryCloseAsync();
    }

    /// <summary>
    /// Leaves the dialog open and sends no analytics event of its own.
    /// </summary>
    private async Task TryAgain() =>
        await _authenticationFlowService.RetryOpenLoginBrowser();

    private async Task CancelNoNetCheck()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "no_net_recovery_canceled",
            LogLevel.Information);
        // The wait is cancelled before TryCloseAsync, so it stops whether or not the close then
        // goes ahead.
        _noNetRecoveryWaiter.Cancel();
        await TryCloseAsync();
    }

    private void OpenDiagnostics()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "troubleshooting_modal_run_diagnostics_clicked",
            LogLevel.Information);
        // Start is synchronous, which is why this command is a plain RelayCommand.
        _diagnosticsLauncher.Start();
    }

    private async Task OpenSupport()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "troubleshooting_modal_open_support_clicked",
            LogLevel.Information);
        // The localized support link is resolved through LocalizedJsonString.GetCurrent each time
        // the command runs.
        var localSupportUrl = new LocalizedJsonString(_featureConfig.CurrentValue
            .LoginOrRegisterIssuesUrlLocalized).GetCurrent();
        // Covers both null and empty: a warning event is sent and the browser is not opened.
        if (string.IsNullOrEmpty(localSupportUrl))
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                "troubleshooting_modal_open_support_empty_url",
                LogLevel.Warning);
            return;
        }
        // Only the support link gets the TrustPass treatment; the returned value is turned into a
        // string for the browser.
        var modifiedUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(localSupportUrl);
        await _browser.Open(modifiedUrl.ToString());
    }

    private async Task OpenLearnMoreLink()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "troubleshooting_modal_learn_more_clicked",
            LogLevel.Information);
        var learnMoreUrl = new LocalizedJsonString(_featureConfig.CurrentValue
            .RestrictedCountryOrNetworkUrlLocalized).GetCurrent();
        if (string.IsNullOrEmpty(learnMoreUrl))
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                "troubleshooting_modal_learn_more_empty_url",
                LogLevel.Warning);
            return;
        }
        // Opened exactly as read from config, with no TrustPass step.
        await _browser.Open(learnMoreUrl);
    }
}
