/*
 * Hosts the dark web monitor tab and decides which child screen it shows. The priority is: the
 * deprecated screen when feature config marks the app deprecated, then the unsubscribed screen
 * without an active VPN subscription, then the disabled screen unless the monitor's effective
 * enabled state is true, and otherwise the enabled screen. The choice is re-evaluated on
 * activation after a state refresh, on each state-updated notification, and on user changes while
 * logged in. Logging out resets the monitor manager instead. The status indicator from the
 * resolver drives the tab icon's type and state.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Controls;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using State = RalsaFen.Controls.Controls.State;
using Icon = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.Icon;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels;

/// <summary>
/// Dependencies arrive through the primary constructor and are copied into readonly fields used by
/// the handlers below.
/// </summary>
internal class HostViewModel(
    DeprecatedViewModel deprecatedViewModel,
    UnsubscribedViewModel unsubscribedViewModel,
    EnabledViewModel enabledViewModel,
    DisabledViewModel disabledViewModel,
    IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
    BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser currentUser,
    IDarkWebMonitorManager darkWebMonitorManager,
    IBridaLiaAnalytics analytics,
    IDarkWebMonitorIndicatorResolver indicatorResolver,
    IDarkWebMonitorAccessStatus featureAccessStatus,
    IBridaLiaUiEvents bridaLiaUiEvents) :
    Conductor<Screen>.Collection.OneActive,
    IIconState,
    INotifyPropertyChanged,
    ITooltip,
    ITabClickAware,
    IOnUserChange,
    IOnUserStatusChange,
    IUiEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig = featureConfig;
    private readonly ICurrentUser _currentUser = currentUser;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager = darkWebMonitorManager;
    private readonly IBridaLiaAnalytics _analytics = analytics;
    private readonly IDarkWebMonitorIndicatorResolver _indicatorResolver = indicatorResolver;
    private readonly IDarkWebMonitorAccessStatus _featureAccessStatus = featureAccessStatus;
    private readonly IBridaLiaUiEvents _bridaLiaUiEvents = bridaLiaUiEvents;

    private readonly DeprecatedViewModel _deprecatedViewModel = deprecatedViewModel;
    private readonly UnsubscribedViewModel _unsubscribedViewModel = unsubscribedViewModel;
    private readonly DisabledViewModel _disabledViewModel = disabledViewModel;
    private readonly EnabledViewModel _enabledViewModel = enabledViewModel;

    private DarkWebMonitorStatusIndicator _statusIndicator;
    private bool _isProVariant;
    private bool _isProUpgradeEnabled;
    private bool _isAppDeprecated;

    /// <summary>
    /// The icon is updated before the property change is raised, so listeners see an icon that
    /// already matches the new indicator.
    /// </summary>
    private DarkWebMonitorStatusIndicator StatusIndicator
    {
        get => _statusIndicator;
        set
        {
            if (_statusIndicator == value)
            {
                return;
            }

            _statusIndicator = value;
            OnStatusIndicatorChanged();
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Starts in the default state; OnStatusIndicatorChanged later mutates Type and State, while
    /// Active and Inactive stay fixed.
    /// </summary>
    public Icon Icon { get; } = new()
    {
        State = State.Default,
        Type = RalsaFen.Controls.Controls.Icons.IconTypes.ShieldFlame,
        Active = IconTypes.Sonar,
        Inactive = IconTypes.SonarOff
    };

    /// <summary>
    /// Computed on each read from the title translation key.
    /// </summary>
    public string TooltipText =>
        DarkWebMonitorTranslationKeys.DarkWebMonitorTitle.GetEnumValue();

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

    public bool IsProUpgradeEnabled
    {
        get => _isProUpgradeEnabled;
        private set
        {
            if (_isProUpgradeEnabled == value)
            {
                return;
            }

            _isProUpgradeEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsAppDeprecated
    {
        get => _isAppDeprecated;
        private set
        {
            if (_isAppDeprecated == value)
            {
                return;
            }

            _isAppDeprecated = value;
            NotifyOfPropertyChange();
        }
    }

    public async Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        // Pro variant is true when an upgrade is required or pro is enabled. For example, upgrade
        // required with pro not enabled still yields IsProVariant true.
        IsProUpgradeEnabled = _featureAccessStatus.IsProUpgradeRequired;
        IsProVariant = IsProUpgradeEnabled || _featureAccessStatus.IsProEnabledForUser;

        await ActivateViewByStates(cancellationToken);

        // The resolver compares against the current indicator and reports whether to change it;
        // the setter and icon update run only when it says so.
        if (_indicatorResolver.ShouldUpdateIndicator(StatusIndicator, out var newIndicator))
        {
            StatusIndicator = newIndicator;
        }
    }

    /// <summary>
    /// A user switch is handled exactly like a status change of the new user.
    /// </summary>
    public async Task OnUserChanged(User? user, CancellationToken cancellationToken) =>
        await OnUserStatusChanged(user, cancellationToken);

    public async Task OnUserStatusChanged(User? user, CancellationToken cancellationToken)
    {
        // While logged in, the view is re-picked from fresh flags. Otherwise the manager is reset
        // and the active child screen is left as it is.
        if (_currentUser.IsLoggedIn())
        {
            await ActivateViewByStates(cancellationToken);
        }
        else
        {
            await _darkWebMonitorManager.Reset();
        }
    }

    public Task OnTabInitializingAsync() => Task.CompletedTask;

    /// <summary>
    /// A tab click only reports a button click for the home screen to UI analytics.
    /// </summary>
    public Task OnTabClicked(CancellationToken ct)
    {
        _bridaLiaUiEvents.ItemClicked(string.Empty, "DWM_homeScreen", UIItemType.Button, string.Empty);
        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Base activation runs first, then the manager refresh, so PickViewModel reads refreshed
        // state. Analytics reports the screen only after the child is active.
        await base.OnActivateAsync(cancellationToken);
        await _darkWebMonitorManager.TryRefreshState();
        await this.ActivateItemAsync(PickViewModel(), cancellationToken);
        _analytics.TabOrScreenShown(string.Empty, "DWM_homeScreen");
    }

    private async Task ActivateViewByStates(CancellationToken cancellationToken = default) =>
        await this.ActivateItemAsync(PickViewModel(), cancellationToken);

    /// <summary>
    /// Refreshes IsAppDeprecated as a side effect before choosing. For example, when not
    /// deprecated, with the subscription active and EffectiveIsEnabled null, null falls back to
    /// false and the disabled screen is chosen.
    /// </summary>
    private Screen PickViewModel()
    {
        IsAppDeprecated = _featureConfig.CurrentValue.AppDeprecated;

        return IsAppDeprecated
            ? _deprecatedViewModel
            : !_currentUser.IsVpnSubscriptionActive()
                ? _unsubscribedViewModel
                : !(_darkWebMonitorManager.CurrentState.EffectiveIsEnabled ?? false) ? _disabledViewModel : _enabledViewModel;
    }

    /// <summary>
    /// Unresolved leaks show the warning shield in error state and no unresolved leaks show it in
    /// success state; every other indicator value restores the plain shield in default state.
    /// </summary>
    private void OnStatusIndicatorChanged()
    {
        (Icon.Type, Icon.State) = StatusIndicator switch
        {
            DarkWebMonitorStatusIndicator.UnresolvedLeaksDetected => (
                RalsaFen.Controls.Controls.Icons.IconTypes.ShieldFlameWarning,
                State.Error),
            DarkWebMonitorStatusIndicator.NoUnresolvedLeaksDetected => (
                RalsaFen.Controls.Controls.Icons.IconTypes.ShieldFlameWarning,
                State.Success),
            _ => (RalsaFen.Controls.Controls.Icons.IconTypes.ShieldFlame, State.Default),
        };
    }
}
