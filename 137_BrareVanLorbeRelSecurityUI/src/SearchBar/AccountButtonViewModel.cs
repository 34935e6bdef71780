/*
 * Backs the account icon button and its popover menu. It tracks four alert flags, derives the icon
 * state and tooltip from them, and runs the menu items. The Set* methods are the entry points for
 * alerts: each one stores its flag and then recomputes State and ToolTipValueKey, so setting a
 * flag property directly skips that recompute. Menu commands record a click through the UI events
 * service and navigate. Logout may show up to two confirmation dialogs, depending on the kill
 * switch and the VPN connection, before it publishes a logout request through the event facade.
 */
#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Security.UI.Logout.ViewModels;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Messages;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using ICommand = System.Windows.Input.ICommand;

namespace BrareVan.LorbeRel.Security.UI.SearchBar;

/// <summary>
/// Derives from the Caliburn.Micro Screen, whose NotifyOfPropertyChange raises the change
/// notifications used by every setter below.
/// </summary>
public class AccountButtonViewModel : Screen, IIconButtonDataContext, BrareVan.LorbeRel.Security.Contracts.SearchBar.IAccountIconState
{
    private readonly IBridaLiaUiEvents _appUiEvents;
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IDialogService _dialogService;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly ILogger<AccountButtonViewModel> _logger;

    /// <summary>
    /// Screen name passed to the UI events for every menu item click and for the menu being shown.
    /// </summary>
    private const string ProfileMenu = "profile_menu";
    /// <summary>
    /// Name logged as a user journey event when logout is clicked, before any dialog appears.
    /// </summary>
    private const string LogoutUserJourneyEventName = "ProfileLogoutClicked";

    private IAsyncRelayCommand _accountCommand;
    private IAsyncRelayCommand _settingsCommand;
    private IAsyncRelayCommand _helpCommand;
    private IAsyncRelayCommand _logoutCommand;
    private ICommand _command;
    private IconButtonState _state;
    private bool _updateAvailable;
    private bool _paymentFailed;
    private bool _serviceExpiresSoon;
    private bool _informationalAlertAvailable;
    private bool _isPopoverOpen;
    /// <summary>
    /// Starts at the plain tooltip, which is also what ReevaluateState picks when no flag is set.
    /// </summary>
    private TranslationKeys _toolTip = TranslationKeys.ToolTip_MainScreen_AccountMenuItem;

    /// <summary>
    /// Every command is built through the command factory with its own property name and a handler
    /// that receives a cancellation token. The two popover commands are plain relay commands that
    /// only toggle IsPopoverOpen.
    /// </summary>
    public AccountButtonViewModel(
        ICommandFactory commandFactory,
        INavigator navigator,
        IBridaLiaUiEvents appUiEvents,
        IEventFacade eventFacade,
        IKillSwitchSettingsManager killSwitchSettingsManager,
        IDialogService dialogService,
        IVpnConnectionStateService vpnConnectionStateService,
        ILogger<AccountButtonViewModel> logger)
    {
        _appUiEvents = appUiEvents;
        _eventFacade = eventFacade;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _dialogService = dialogService;
        _vpnConnectionStateService = vpnConnectionStateService;
        _logger = logger;

        PopoverOpenedCommand = new RelayCommand(() => { IsPopoverOpen = true; });
        PopoverClosedCommand = new RelayCommand(() => { IsPopoverOpen = false; });

        _navigator = navigator;

        // Command is the click on the icon itself, which is logged together with the menu being
        // shown. The other four commands are the menu items.
        Command = commandFactory.Create(nameof(Command), token => OnClick(token));
        AccountCommand = commandFactory.Create(nameof(AccountCommand), token => OnAccountClick(token));
        SettingsCommand = commandFactory.Create(nameof(SettingsCommand), token => OnSettingsClick(token));
        HelpCommand = commandFactory.Create(nameof(HelpCommand), token => OnHelpClick(token));
        LogoutCommand = commandFactory.Create(nameof(LogoutCommand), token => OnLogoutClick(token));
    }

    public ICommand PopoverOpenedCommand { get; }

    public ICommand PopoverClosedCommand { get; }

    /// <summary>
    /// The four menu command properties are assigned only in the constructor. Their private setters
    /// raise no notification when the same instance is assigned again.
    /// </summary>
    public IAsyncRelayCommand AccountCommand
    {
        get => _accountCommand;
        private set
        {
            if (Equals(_accountCommand, value))
            {
                return;
            }

            _accountCommand = value;
            NotifyOfPropertyChange(nameof(AccountCommand));
        }
    }

    public IAsyncRelayCommand SettingsCommand
    {
        get => _settingsCommand;
        private set
        {
            if (Equals(_settingsCommand, value))
            {
                return;
            }

            _settingsCommand = value;
            NotifyOfPropertyChange(nameof(SettingsCommand));
        }
    }

    public IAsyncRelayCommand HelpCommand
    {
        get => _helpCommand;
        private set
        {
            if (Equals(_helpCommand, value))
            {
                return;
            }

            _helpCommand = value;
            NotifyOfPropertyChange(nameof(HelpCommand));
        }
    }

    public IAsyncRelayCommand LogoutCommand
    {
        get => _logoutCommand;
        private set
        {
            if (Equals(_logoutCommand, value))
            {
                return;
            }

            _logoutCommand = value;
            NotifyOfPropertyChange(nameof(LogoutCommand));
        }
    }

    /// <summary>
    /// Unlike the menu commands, Command is typed as the plain ICommand and has a public setter.
    /// Assigning the same instance raises no change.
    /// </summary>
    public ICommand Command
    {
        get => _command;
        set
        {
            if (Equals(_command, value))
            {
                return;
            }

            _command = value;
            NotifyOfPropertyChange(nameof(Command));
        }
    }

    /// <summary>
    /// Set by ReevaluateState to Active when any of the four flags is true, and to Normal
    /// otherwise.
    /// </summary>
    public IconButtonState State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }
            _state = value;

            NotifyOfPropertyChange(nameof(State));
        }
    }

    /// <summary>
    /// Key of the tooltip text, chosen in ReevaluateState from the combination of the four flags.
    /// </summary>
    public TranslationKeys ToolTipValueKey
    {
        get => _toolTip;
        set
        {
            if (_toolTip == value)
            {
                return;
            }

            _toolTip = value;
            NotifyOfPropertyChange(nameof(ToolTipValueKey));
        }
    }

    /// <summary>
    /// Counts toward State and the tooltip but not toward AccountActionNeeded, so its setter raises
    /// no change for that property.
    /// </summary>
    public bool UpdateAvailable
    {
        get => _updateAvailable;
        set
        {
            if (_updateAvailable == value)
            {
                return;
            }

            _updateAvailable = value;
            NotifyOfPropertyChange(nameof(UpdateAvailable));
        }
    }

    /// <summary>
    /// Also raises a change for AccountActionNeeded, because that computed property reads this
    /// flag. The same holds for the next two setters.
    /// </summary>
    public bool PaymentFailed
    {
        get => _paymentFailed;
        set
        {
            if (_paymentFailed == value)
            {
                return;
            }

            _paymentFailed = value;
            NotifyOfPropertyChange(nameof(AccountActionNeeded));
            NotifyOfPropertyChange(nameof(PaymentFailed));
        }
    }

    public bool ServiceExpiresSoon
    {
        get => _serviceExpiresSoon;
        set
        {
            if (_serviceExpiresSoon == value)
            {
                return;
            }

            _serviceExpiresSoon = value;
            NotifyOfPropertyChange(nameof(AccountActionNeeded));
            NotifyOfPropertyChange(nameof(ServiceExpiresSoon));
        }
    }

    public bool InformationalAlertAvailable
    {
        get => _informationalAlertAvailable;
        set
        {
            if (_informationalAlertAvailable == value)
            {
                return;
            }

            _informationalAlertAvailable = value;
            NotifyOfPropertyChange(nameof(AccountActionNeeded));
            NotifyOfPropertyChange(nameof(InformationalAlertAvailable));
        }
    }

    /// <summary>
    /// Changed only by the popover opened and closed commands.
    /// </summary>
    public bool IsPopoverOpen
    {
        get => _isPopoverOpen;
        set
        {
            if (_isPopoverOpen == value)
            {
                return;
            }

            _isPopoverOpen = value;
            NotifyOfPropertyChange(nameof(IsPopoverOpen));
        }
    }

    /// <summary>
    /// Computed on each read, with no field of its own. The three flag setters above raise its
    /// change notification. Example: PaymentFailed false and ServiceExpiresSoon true gives true,
    /// while UpdateAvailable alone gives false.
    /// </summary>
    public bool AccountActionNeeded => PaymentFailed || ServiceExpiresSoon || InformationalAlertAvailable;

    /// <summary>
    /// Each Set* method assigns its flag and then always recomputes State and the tooltip. Passing
    /// an unchanged value still recomputes, but the unchanged setters raise no notifications.
    /// </summary>
    public void SetUpdateAvailable(bool available)
    {
        UpdateAvailable = available;
        ReevaluateState();
    }

    public void SetPaymentFailed(bool failed)
    {
        PaymentFailed = failed;
        ReevaluateState();
    }

    public void SetServiceExpiresSoon(bool expiresSoon)
    {
        ServiceExpiresSoon = expiresSoon;
        ReevaluateState();
    }

    public void SetInformationalAlertAvailable(bool available)
    {
        InformationalAlertAvailable = available;
        ReevaluateState();
    }

    /// <summary>
    /// Recomputes both derived values from the current four flags, so it must run after any flag
    /// changes.
    /// </summary>
    private void ReevaluateState()
    {
        State = UpdateAvailable || PaymentFailed || ServiceExpiresSoon || InformationalAlertAvailable
            ? IconButtonState.Active
            : IconButtonState.Normal;

        // Only UpdateAvailable set, or only PaymentFailed set, gets its own tooltip, and no flag
        // set gets the plain one. Every other combination falls to the needs-your-attention key.
        // Examples: ServiceExpiresSoon alone, or UpdateAvailable together with PaymentFailed.
        ToolTipValueKey = (UpdateAvailable, PaymentFailed, ServiceExpiresSoon, InformationalAlertAvailable) switch
        {
            (true, false, false, false) => TranslationKeys.ToolTip_MainScreen_AccountMenuItem_UpdateAvailable,
            (false, true, false, false) => TranslationKeys.ToolTip_MainScreen_AccountMenuItem_PaymentFailed,
            (false, false, false, false) => TranslationKeys.ToolTip_MainScreen_AccountMenuItem,
            _ => TranslationKeys.ToolTip_MainScreen_AccountMenuItem_NeedsYourAttention
        };
    }

    /// <summary>
    /// Records the icon click and the profile menu being shown. The token is not used and the task
    /// completes at once.
    /// </summary>
    private Task OnClick(CancellationToken token)
    {
        _appUiEvents.ItemClicked("home_screen", "profile", UIItemType.Button, string.Empty);
        _appUiEvents.ItemShown(string.Empty, ProfileMenu, UIItemType.Menu, string.Empty);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Settings logs its click before navigating. Account and Help below navigate first and log
    /// afterwards, so if their navigation throws or is cancelled, their click is not recorded.
    /// </summary>
    private async Task OnSettingsClick(CancellationToken token)
    {
        _appUiEvents.ItemClicked(ProfileMenu, "settings", UIItemType.Button, string.Empty);
        await _navigator.NavigateToSettings(token);
    }

    private async Task OnAccountClick(CancellationToken token)
    {
        // Opens the settings view on the tab named "account".
        await _navigator.NavigateToSettingsTab("account", token);
        _appUiEvents.ItemClicked(ProfileMenu, "account", UIItemType.Button, string.Empty);
    }

    private async Task OnHelpClick(CancellationToken token)
    {
        // Opens the main view on the tab named "supportCenter".
        await _navigator.NavigateToMainTab("supportCenter", token);
        _appUiEvents.ItemClicked(ProfileMenu, "help", UIItemType.Button, string.Empty);
    }

    /// <summary>
    /// Records the click and a user journey event, checks the internet kill switch, and then either
    /// logs out at once or asks for confirmation, depending on whether the VPN is active.
    /// </summary>
    private async Task OnLogoutClick(CancellationToken token)
    {
        _appUiEvents.ItemClicked(ProfileMenu, "log_out", UIItemType.Button, string.Empty);

        _logger.LogUserJourneyEvent(LogoutUserJourneyEventName);

        var isInternetKillSwitchEnabled = await _killSwitchSettingsManager.GetInternetKillSwitchEnabled();
        // With the kill switch on, the user must accept its dialog first, and declining ends the
        // flow. When the switch is off, the && short-circuits and that dialog is not shown.
        if (isInternetKillSwitchEnabled && await ConfirmLogoutWhileInternetKillSwitchEnabledDialog() == false)
        {
            return;
        }

        // When no VPN connection is active, the logout is published with no further dialog and no
        // disconnect request.
        if (!_vpnConnectionStateService.IsActive)
        {
            await ExecuteLogout();
            return;
        }

        // With an active connection, the dialog result decides what happens in
        // ContinueConfirmedLogout. Example: with the kill switch on and the VPN active, the user
        // sees two dialogs in turn and must accept both.
        bool? logoutConfirmed = await ConfirmLogout();
        await ContinueConfirmedLogout(logoutConfirmed);
    }

    /// <summary>
    /// Picks the dialog by the active server. An exit node gets the traffic-routing dialog, which
    /// names the server. Any other server, or no server object, gets the plain VPN dialog.
    /// </summary>
    private async Task<bool?> ConfirmLogout()
    {
        if (_vpnConnectionStateService.ActiveServer is not null && _vpnConnectionStateService.ActiveServer.ServerConnectRelatedInfo.IsExitNode)
        {
            return await ConfirmLogoutWhileRoutingEnabledDialog(_vpnConnectionStateService.ActiveServer.ServerConnectRelatedInfo.Name);
        }
        else
        {
            return await ConfirmLogoutWhileConnectedToVpnDialog();
        }
    }

    /// <summary>
    /// Publishes the logout request with UI as its origin and awaits the publish.
    /// </summary>
    private async Task ExecuteLogout()
    {
        await _eventFacade.PublishAsync(new LogoutRequested(LogoutOrigin.UI));
    }

    /// <summary>
    /// Only a true confirmation proceeds, in this order: fire a disconnect request without awaiting
    /// it, run EnsureInternetAccessIsEnabled, then publish the logout. An exception from these
    /// steps is logged and not rethrown, so the command still completes normally.
    /// </summary>
    private async Task ContinueConfirmedLogout(bool? confirmed)
    {
        try
        {
            if (confirmed == true)
            {
                _eventFacade.PublishAndForget(new LegacyDisconnectRequested(new DisconnectAnalyticsData { Origin = DisconnectOrigin.Logout }));
                await EnsureInternetAccessIsEnabled();
                await ExecuteLogout();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Logout sequence has encountered an error");
        }
    }

    /// <summary>
    /// Reads the internet kill switch setting again. If the switch is on, it returns with no
    /// change. If it is off, it calls ToggleInternetUsingLeakBlock with true before the logout
    /// continues.
    /// </summary>
    private async Task EnsureInternetAccessIsEnabled()
    {
        var isKillSwitchEnabled = await _killSwitchSettingsManager.GetInternetKillSwitchEnabled();
        if (isKillSwitchEnabled)
        {
            return;
        }

        await _killSwitchSettingsManager.ToggleInternetUsingLeakBlock(true);
    }

    /// <summary>
    /// Shows the kill switch logout dialog. Only Accept returns true, and any other dialog result
    /// counts as declining.
    /// </summary>
    private async Task<bool> ConfirmLogoutWhileInternetKillSwitchEnabledDialog()
    {
        var dialogViewModel = new LogoutWithKillSwitchConfirmationDialogViewModel();

        var result = await _dialogService.ShowCustomConfirmationDialog(dialogViewModel);
        return result == ConfirmationDialogResult.Accept;
    }

    /// <summary>
    /// Both VPN dialogs return true only on Accept and false otherwise. The nullable return type
    /// never holds null here.
    /// </summary>
    private async Task<bool?> ConfirmLogoutWhileConnectedToVpnDialog()
    {
        var result = await _dialogService.ShowCustomConfirmationDialog(new LogoutConfirmationDialogViewModel());
        return result == ConfirmationDialogResult.Accept;
    }

    /// <summary>
    /// deviceName is the active server's name, shown inside the routing dialog.
    /// </summary>
    private async Task<bool?> ConfirmLogoutWhileRoutingEnabledDialog(string deviceName)
    {
        var result = await _dialogService.ShowCustomConfirmationDialog(new LogoutWithTrafficRoutingConfirmationDialogViewModel(deviceName));
        return result == ConfirmationDialogResult.Accept;
    }
}
