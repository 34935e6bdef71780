/*
 * Drives the login screen. Login and Register open the browser flow through the authentication
 * service, Help opens or updates the troubleshooting modal, and a toggle pauses or resumes the
 * internet kill switch for authentication. Button and banner availability are read-only properties
 * derived from State, the kill-switch pause flag, the debounce flag and a logged-out flag. Because
 * the derived properties have no setters, the setters of those inputs and SetLoggedOutUiState
 * raise the change notifications for them. While the screen is active it subscribes to login
 * errors and listens to the login state handler. Deactivation undoes both and cancels any pending
 * debounce.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels.Notifications;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;

public partial class LoginViewModel : Screen,
    IEventHandler<UserUnauthenthicated>,
    IUiEventHandler<Startup.AppInitializedWithLoggedOutUser>,
    IAfterNavigation
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly IOptionsMonitor<LoginFeatureConfig> _loginFeatureConfig;
    private readonly IEventFacade _eventFacade;
    private readonly ILoginAlertsHandler _alertsHandler;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IAuthenticationFlowService _authenticationFlowService;
    private readonly IKillSwitchAuthState _killSwitchAuthState;
    private readonly ILoginTroubleshootingModalPresenter _loginTroubleshootingModalPresenter;
    private readonly ILoginStateHandler _loginStateHandler;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginViewModel> _logger;

    /// <summary>
    /// Set by the UserUnauthenthicated handler; once true, OnInitializeAsync skips the
    /// started-logged-out event and base initialization.
    /// </summary>
    private bool _isInitializingAfterLogout = false;
    /// <summary>
    /// When the no-net banner feature is on, this flag switches browser authentication from the
    /// banner rule to the pause flag. Nothing in this class sets it back to false.
    /// </summary>
    private bool _isUserLoggedOut = false;
    /// <summary>
    /// Captured from config when the view attaches and stays false until then, so before attach
    /// browser authentication follows the pause flag alone.
    /// </summary>
    private bool _isNoNetBannerEnabled;
    /// <summary>
    /// Replaced on each debounce start; cancelling it stops the pending re-enable of the buttons.
    /// </summary>
    private CancellationTokenSource? _loginDebounceCts;

    public IAsyncRelayCommand LoginCommand { get; }

    public IAsyncRelayCommand RegisterCommand { get; }

    public IAsyncRelayCommand HelpCommand { get; }

    public IRelayCommand TurnOffKillSwitchCommand { get; }

    public bool ShowCreateMelranexAccountButtonSpinner
    {
        get; set
        {
            if (field == value)
            {
                return;
            }
            field = value;

            NotifyOfPropertyChange();
        }
    }

    public bool IsLoginTroubleShootingEnabled
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Several derived properties read State, so the setter announces each of them besides State
    /// itself.
    /// </summary>
    public LoginViewModelState State
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;

            NotifyOfPropertyChange(nameof(IsLoginButtonEnabled));
            NotifyOfPropertyChange(nameof(IsRegisterButtonEnabled));
            NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
            NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
            NotifyOfPropertyChange(nameof(ShowKillSwitchDisabledForLoginControl));
            NotifyOfPropertyChange(nameof(State));
        }
    }

    public bool ShowKillSwitchDisabledForLoginControl
    {
        get; set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Starts true (see the field below), so before SetupKillSwitch runs, browser authentication is
    /// allowed wherever it depends on this flag.
    /// </summary>
    public bool IsKillSwitchPausedForAuth
    {
        get => _isKillSwitchPausedForAuth; set
        {
            if (_isKillSwitchPausedForAuth == value)
            {
                return;
            }

            _isKillSwitchPausedForAuth = value;

            NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
            NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
            NotifyOfPropertyChange(nameof(IsLoginButtonEnabled));
            NotifyOfPropertyChange(nameof(IsRegisterButtonEnabled));
            NotifyOfPropertyChange(nameof(IsKillSwitchPausedForAuth));
        }
    }

    private bool _isKillSwitchPausedForAuth = true;

    public bool IsBrowserAuthenticationEnabled => GetIsBrowserAuthenticationEnabled();

    public bool IsNoNetBannerVisible => GetIsNoNetBannerVisible();

    /// <summary>
    /// Login and Register share one rule. For example, State NoNetwork or an active debounce makes
    /// both false, whatever the kill-switch state.
    /// </summary>
    public bool IsLoginButtonEnabled => IsBrowserAuthenticationEnabled &&
        !IsLoginDebounceActive &&
        State == LoginViewModelState.Default;

    public bool IsRegisterButtonEnabled => IsBrowserAuthenticationEnabled &&
        !IsLoginDebounceActive &&
        State == LoginViewModelState.Default;

    public bool IsLoginDebounceActive
    {
        get; private set
        {
            if (field == value)
            {
                return;
            }

            field = value;

            NotifyOfPropertyChange(nameof(IsLoginButtonEnabled));
            NotifyOfPropertyChange(nameof(IsRegisterButtonEnabled));
            NotifyOfPropertyChange(nameof(IsLoginDebounceActive));
        }
    }

    /// <summary>
    /// Reads IsActive at call time rather than capturing its value at construction.
    /// </summary>
    public Func<bool> CanNotifyLoginErrors { get; }

    public LoginViewModel(
        IEventFacade eventFacade,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
        IOptionsMonitor<LoginFeatureConfig> loginFeatureConfig,
        ILogger<LoginViewModel> logger,
        ILoginAlertsHandler alertsHandler,
        IBridaLiaAnalytics analytics,
        IDeveloperAnalytics developerAnalytics,
        ICommandFactory commandFactory,
        IAuthenticationFlowService authenticationFlowService,
        IKillSwitchAuthState killSwitchAuthState,
        ILoginTroubleshootingModalPresenter loginTroubleshootingModalPresenter,
        ILoginStateHandler loginStateHandler,
        IDispatcher dispatcher)
    {
        _eventFacade = eventFacade;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _loginFeatureConfig = loginFeatureConfig;
        _logger = logger;
        _alertsHandler = alertsHandler;
        _analytics = analytics;
        _developerAnalytics = developerAnalytics;
        _authenticationFlowService = authenticationFlowService;
        _killSwitchAuthState = killSwitchAuthState;
        _loginTroubleshootingModalPresenter = loginTroubleshootingModalPresenter;
        _loginStateHandler = loginStateHandler;
        _dispatcher = dispatcher;
        // Read once here, so a later config change does not update this flag.
        IsLoginTroubleShootingEnabled = loginFeatureConfig.CurrentValue.IsLoginTroubleShootingEnabled;
        TurnOffKillSwitchCommand = new RelayCommand(ToggleKillSwitch);
        // LoginCommand cannot execute while the login status is Connecting;
        // CanLoginPropertyChangeHandler makes it re-check when that status changes.
        LoginCommand = commandFactory.Create(
            "LoginCommand",
            Login,
            () => _loginStateHandler.LoginStatus != LoginStatus.Connecting);
        // RegisterCommand and HelpCommand get no can-execute predicate.
        RegisterCommand = commandFactory.Create("RegisterCommand", CreateMelranexAccount);
        HelpCommand = commandFactory.Create("HelpCommand", Help);
        CanNotifyLoginErrors = () => IsActive;
    }

    // LoginCommand's CanExecute reads the login status, so it is re-evaluated when the status changes.
    private void CanLoginPropertyChangeHandler(object? sender, PropertyChangedEventArgs e) => LoginCommand.NotifyCanExecuteChanged();

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // PropertyChangedEventManager holds the handler weakly and filters it to the LoginStatus
        // property. The handler is added on every activation and removed on every deactivation, so
        // the two must stay paired.
        PropertyChangedEventManager.AddHandler(
            _loginStateHandler,
            CanLoginPropertyChangeHandler,
            nameof(ILoginStateHandler.LoginStatus));

        _analytics.TabOrScreenShown(string.Empty, "login_screen");
        // Kill-switch setup finishes before errors are subscribed and before base activation.
        await SetupKillSwitch();

        await _alertsHandler.SubscribeToErrors();
        await base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _alertsHandler.UnsubscribeToErrors();
        PropertyChangedEventManager.RemoveHandler(
            _loginStateHandler,
            CanLoginPropertyChangeHandler,
            nameof(ILoginStateHandler.LoginStatus));
        // The pending re-enable is cancelled, so the flag is cleared directly; otherwise the
        // buttons would come back disabled on the next activation.
        _loginDebounceCts?.Cancel();
        IsLoginDebounceActive = false;

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // With the feature off, base.OnInitializeAsync is skipped as well.
        if (!_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            return;
        }

        if (_isInitializingAfterLogout)
        {
            return;
        }

        await _eventFacade.PublishAsync(new ApplicationSuccessfulyStartedWithUserLoggedOut(), cancellationToken);
        await base.OnInitializeAsync(cancellationToken);
    }

    protected override void OnViewAttached(object view, object context)
    {
        // Read once per view attach, not on every config change.
        _isNoNetBannerEnabled = _lorbeRelFeatureConfig.CurrentValue.IsLoginNoNetBannerEnabled;
        base.OnViewAttached(view, context);
    }

    protected override void OnViewLoaded(object view)
    {
        base.OnViewLoaded(view);
        // Not awaited, so loading the view does not wait for pending errors to be shown.
        _alertsHandler.ShowPendingErrors().SafeIgnore(_logger);
    }

    /// <summary>
    /// The pause flag is the opposite of the control's visibility. For example, State Default with
    /// the kill switch enabled shows the control and sets the pause flag to false, which blocks
    /// browser authentication where that flag decides it.
    /// </summary>
    private async Task SetupKillSwitch()
    {
        ShowKillSwitchDisabledForLoginControl = await ShouldShowKillSwitchControl();
        IsKillSwitchPausedForAuth = !ShowKillSwitchDisabledForLoginControl;
    }

    private async Task<bool> ShouldShowKillSwitchControl()
    {
        // The kill-switch state is queried only in Default; in NoNetwork the result is false
        // without a query.
        var shouldShow = State == LoginViewModelState.Default;
        if (shouldShow)
        {
            shouldShow = await _killSwitchAuthState.IsInternetKillSwitchEnabled();
        }

        return shouldShow;
    }

    private bool GetIsNoNetBannerVisible()
    {
        return State == LoginViewModelState.NoNetwork;
    }

    /// <summary>
    /// Worked cases: with the banner feature off, the result is the pause flag. With it on and the
    /// user not logged out, State NoNetwork makes the banner visible and the result false. With it
    /// on and the user logged out, the pause flag decides again.
    /// </summary>
    private bool GetIsBrowserAuthenticationEnabled()
    {
        if (!_isNoNetBannerEnabled)
        {
            return IsKillSwitchPausedForAuth;
        }

        var isEnabled = _isUserLoggedOut ? IsKillSwitchPausedForAuth : !IsNoNetBannerVisible;

        _logger.LogDebug("Is browser login action enabled: {IsBrowserAuthenticationEnabled}", isEnabled);
        return isEnabled;
    }

    public Task Handle(UserUnauthenthicated notification, CancellationToken cancellationToken)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            return Task.CompletedTask;
        }

        // The flag is set before the UI update, so a later OnInitializeAsync does not publish the
        // started-logged-out event.
        _isInitializingAfterLogout = true;
        SetLoggedOutUiState();
        return Task.CompletedTask;
    }

    public Task Handle(Startup.AppInitializedWithLoggedOutUser notification, CancellationToken cancellationToken)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            return Task.CompletedTask;
        }

        if (_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            SetLoggedOutUiState();
        }

        return Task.CompletedTask;
    }

    public async Task OnAfterNavigation(NavigationArgs args, CancellationToken ct)
    {
        var isFromNoNetArgs = args.GetValue<bool>("isFromNoNet");
        // The navigation argument is the only place in this class that sets State.
        State = isFromNoNetArgs ? LoginViewModelState.NoNetwork : LoginViewModelState.Default;
        // Re-run because kill-switch visibility depends on the State that was just chosen.
        await SetupKillSwitch();
    }

    private void SetLoggedOutUiState()
    {
        _isUserLoggedOut = true;
        NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
        NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
        NotifyOfPropertyChange(nameof(IsLoginButtonEnabled));
        NotifyOfPropertyChange(nameof(IsRegisterButtonEnabled));
    }

    private void ToggleKillSwitch()
    {
        // Analytics receives the new value of the flag, after the flip.
        IsKillSwitchPausedForAuth = !IsKillSwitchPausedForAuth;
        _analytics.SwitchClicked("login_screen", "turn_off_kill_switch", IsKillSwitchPausedForAuth);
    }

    private async Task Login(CancellationToken cancellationToken)
    {
        // The debounce starts before the browser call and runs on its own timer, so the buttons
        // re-enable after the configured delay even if OpenLoginBrowser is still running.
        StartLoginDebounceIfNeeded();
        _logger.LogDebug("login button clicked. before spinner");
        await _authenticationFlowService.OpenLoginBrowser(cancellationToken);
        _logger.LogDebug("login button finished. after spinner");
    }

    private void StartLoginDebounceIfNeeded()
    {
        // Zero or a negative value turns the debounce off; for example, 1500 keeps the buttons
        // disabled for 1.5 seconds.
        var debounceInMs = _loginFeatureConfig.CurrentValue.LoginButtonDebounceInMs;
        if (debounceInMs <= 0)
        {
            return;
        }

        IsLoginDebounceActive = true;
        // A pending timer is cancelled before being replaced. If a new debounce starts 1.0 s into
        // a 1500 ms one, the old timer cannot re-enable the buttons at 1.5 s; they come back at
        // 2.5 s.
        _loginDebounceCts?.Cancel();
        _loginDebounceCts?.Dispose();
        _loginDebounceCts = new CancellationTokenSource();
        ReEnableButtonsAfter(TimeSpan.FromMilliseconds(debounceInMs), _loginDebounceCts.Token).SafeIgnore(_logger);
    }

    private async Task ReEnableButtonsAfter(TimeSpan duration, CancellationToken cancellationToken)
    {
        try
        {
            // On cancellation the method returns and leaves the flag alone; whoever cancelled
            // decides its value.
            await Task.Delay(duration, cancellationToken);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        // The reset is posted through the dispatcher rather than set directly after the delay.
        _dispatcher.BeginInvoke(() => { IsLoginDebounceActive = false; });
    }

    private async Task CreateMelranexAccount(CancellationToken cancellationToken)
    {
        StartLoginDebounceIfNeeded();
        // The spinner is on for the duration of the register browser call.
        ShowCreateMelranexAccountButtonSpinner = true;
        await _authenticationFlowService.OpenRegisterBrowser(cancellationToken);
        ShowCreateMelranexAccountButtonSpinner = false;
    }

    private async Task Help(CancellationToken cancellationToken)
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "troubleshooting_modal_opened_manually",
            LogLevel.Information);
        // In NoNetwork the modal is shown with ConnectingNoNet, whatever status the login state
        // handler reports.
        if (State == LoginViewModelState.NoNetwork)
        {
            await _loginTroubleshootingModalPresenter.ShowModalOrUpdateModal(LoginStatus.ConnectingNoNet);
        }
        else
        {
            await _loginTroubleshootingModalPresenter.ShowModalOrUpdateModal(_loginStateHandler.LoginStatus);
        }
    }
}
