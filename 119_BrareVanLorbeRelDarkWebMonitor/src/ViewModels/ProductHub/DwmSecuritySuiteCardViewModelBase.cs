/*
 * Drives a security suite card for the dark web monitor. It reads the manager's current state and
 * derives a status from it, then derives the subtitle and the on/off badge from that status. State
 * is read again on activation (after a refresh request) and on every state-update notification,
 * both through SetValues. The click command records an analytics event, then opens the leaks page,
 * opens the dashboard page or navigates in-app to the monitor, depending on the status. Remote
 * settings supply the page addresses at click time.
 */
using System.Threading.Tasks;
using System.Threading;

using CommunityToolkit.Mvvm.Input;

using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Products.Dashboard;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.LorbeRel.Shell.Abstractions;
using System;

using Caliburn.Micro;

#nullable enable

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.ProductHub;

using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

using Microsoft.Extensions.Options;

using DarkWebMonitorProductSettings = BrareVan.LorbeRel.DarkWebMonitor.Models.DarkWebMonitorProductSettings;

#nullable enable

internal class DwmSecuritySuiteCardViewModelBase :
    Screen,
    IActivateAware,
    IAvailabilityState,
    IUiEventHandler<DarkWebMonitorStateUpdated>,
    IZoneState<SecuritySuiteZoneViewState>
{
    private readonly IBrowser _browser;
    private readonly IDarkWebMonitorAccessStatus _featureAccessStatus;
    private readonly IOptionsMonitor<DarkWebMonitorProductSettings> _remoteSettings;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly INavigator _navigator;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IBridaLiaUiEvents _events;
    /// <summary>
    /// Set in the constructor; the protected setter lets a subclass swap the command and raises a
    /// change notification when it does.
    /// </summary>
    private IAsyncRelayCommand _onClickCommand;
    private DwmSecuritySuiteCardStatus _status;
    private bool _isOn;

    public IAsyncRelayCommand OnClickCommand
    {
        get => _onClickCommand;
        protected set
        {
            if (Equals(_onClickCommand, value))
            {
                return;
            }

            _onClickCommand = value;
            NotifyOfPropertyChange(nameof(OnClickCommand));
        }
    }

    /// <summary>
    /// Mirrors ViewState.Available; SetValues writes both from the same value.
    /// </summary>
    public bool IsAvailable
    {
        get => _isAvailable;
        set
        {
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    public DwmSecuritySuiteCardStatus Status
    {
        get => _status;
        private set
        {
            if (_status == value)
            {
                return;
            }

            _status = value;
            NotifyOfPropertyChange(nameof(Status));
        }
    }

    public DarkWebMonitorTranslationKeys Title
    {
        get => _title;
        private set
        {
            if (_title == value)
            {
                return;
            }
            _title = value;
            NotifyOfPropertyChange(nameof(Title));
        }
    }

    public DarkWebMonitorTranslationKeys Subtitle
    {
        get => _subtitle;
        private set
        {
            if (_subtitle == value)
            {
                return;
            }
            _subtitle = value;
            NotifyOfPropertyChange(nameof(Subtitle));
        }
    }

    public bool IsOn
    {
        get => _isOn;
        set
        {
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            NotifyOfPropertyChange(nameof(IsOn));
        }
    }

    /// <summary>
    /// Starts as available, matching the initial IsAvailable, until the first SetValues.
    /// </summary>
    public SecuritySuiteZoneViewState ViewState { get; } = new()
    {
        Available = true,
    };

    protected virtual string AnalyticsFromReference => string.Empty;

    /// <summary>
    /// These defaults show an available card with the Pro title and the turn-on subtitle until
    /// state has been read.
    /// </summary>
    private bool _isAvailable = true;
    private DarkWebMonitorTranslationKeys _title = DarkWebMonitorTranslationKeys.DarkWebMonitorProTitle;
    private DarkWebMonitorTranslationKeys _subtitle = DarkWebMonitorTranslationKeys.DarkWebMonitorCardTurnOn;

    public DwmSecuritySuiteCardViewModelBase(
        IDarkWebMonitorManager darkWebMonitorManager,
        IOptionsMonitor<DarkWebMonitorProductSettings> remoteSettings,
        ITrustPassUrlProvider trustPassUrlProvider,
        IBridaLiaUiEvents events,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IDarkWebMonitorAccessStatus featureAccessStatus,
        INavigator navigator)
    {
        _darkWebMonitorManager = darkWebMonitorManager;
        _remoteSettings = remoteSettings;
        _trustPassUrlProvider = trustPassUrlProvider;
        _events = events;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _featureAccessStatus = featureAccessStatus;
        _navigator = navigator;
        // AsyncRelayCommand passes its own cancellation token into OnClick.
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    /// <summary>
    /// Notifications only re-read the manager's current state; unlike activation, they request no
    /// refresh.
    /// </summary>
    public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        SetValues();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Refreshes the manager's state before reading it, so an activated card starts from fresh
    /// data.
    /// </summary>
    public async Task OnActivate(CancellationToken ct)
    {
        await _darkWebMonitorManager.TryRefreshState();
        SetValues();
    }

    /// <summary>
    /// The card counts as available only when a current state with a summary exists; otherwise
    /// status, title, subtitle and badge keep their previous values.
    /// </summary>
    private void SetValues()
    {
        var isAvailable = _darkWebMonitorManager.CurrentState?.Summary != null;
        ViewState.Available = isAvailable;
        IsAvailable = isAvailable;

        if (!isAvailable)
        {
            return;
        }

        // SetStatus must run first, because SetSubtitle and SetBadge both read Status.
        SetStatus();
        SetTitle();
        SetSubtitle();
        SetBadge();
    }

    private void SetStatus()
    {
        // Only an explicit false turns the card off; any other value falls through to On.
        if (_darkWebMonitorManager.CurrentState?.EffectiveIsEnabled is false)
        {
            Status = DwmSecuritySuiteCardStatus.Off;
            return;
        }

        Status = DwmSecuritySuiteCardStatus.On;

        // Example: an enabled monitor with 2 unresolved breaches gives LeaksFound, the leaks-found
        // subtitle and the badge on; with 0 it stays On with the no-leaks subtitle.
        if (_darkWebMonitorManager.CurrentState?.Summary?.TotalUnresolvedBreaches > 0)
        {
            Status = DwmSecuritySuiteCardStatus.LeaksFound;
        }
    }

    private void SetBadge()
    {
        // A status outside the three known ones keeps the current badge value.
        IsOn = Status switch
        {
            DwmSecuritySuiteCardStatus.On or
                DwmSecuritySuiteCardStatus.LeaksFound => true,
            DwmSecuritySuiteCardStatus.Off => false,
            _ => IsOn,
        };
    }

    private void SetTitle()
    {
        // Depends only on whether Pro is enabled for the user, not on the monitor state.
        Title = _featureAccessStatus.IsProEnabledForUser
            ? DarkWebMonitorTranslationKeys.DarkWebMonitorProTitle
            : DarkWebMonitorTranslationKeys.DarkWebMonitorTitle;
    }

    private void SetSubtitle()
    {
        // A status outside the three known ones keeps the current subtitle.
        Subtitle = Status switch
        {
            DwmSecuritySuiteCardStatus.On => DarkWebMonitorTranslationKeys.DarkWebMonitorCardNoLeaks,
            DwmSecuritySuiteCardStatus.LeaksFound => DarkWebMonitorTranslationKeys.DarkWebMonitorCardLeaksFound,
            DwmSecuritySuiteCardStatus.Off => DarkWebMonitorTranslationKeys.DarkWebMonitorCardTurnOn,
            _ => Subtitle,
        };
    }

    private async Task OpenLeaksUrl()
    {
        // Reading CurrentValue at click time picks up settings changed since construction; the
        // address gets a TrustPass, is localized, and is then opened as a string.
        var leaksUrl = _remoteSettings.CurrentValue.LeaksUrl;
        var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(leaksUrl);
        var localizedUrl = _localizedUrlProvider.Localize(urlWithTrustPass);
        await _browser.Open(localizedUrl.ToString());
    }

    private async Task OpenDashboardUrl()
    {
        // Same steps as OpenLeaksUrl, using the dashboard address.
        var dashboardUrl = _remoteSettings.CurrentValue.DashboardUrl;
        var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(dashboardUrl);
        var localizedUrl = _localizedUrlProvider.Localize(urlWithTrustPass);
        await _browser.Open(localizedUrl.ToString());
    }

    private async Task OnClick(CancellationToken ct)
    {
        // Status decides the action, so a click reflects the last SetValues; a status outside the
        // three handled ones throws.
        switch (Status)
        {
            case DwmSecuritySuiteCardStatus.LeaksFound:
                _events.ItemClicked(AnalyticsFromReference, "dwm", UIItemType.Button, "leaks_found");
                await OpenLeaksUrl();
                break;
            case DwmSecuritySuiteCardStatus.On:
                _events.ItemClicked(AnalyticsFromReference, "dwm", UIItemType.Button, "no_leaks");
                await OpenDashboardUrl();
                break;
            case DwmSecuritySuiteCardStatus.Off:
                _events.ItemClicked(AnalyticsFromReference, "dwm", UIItemType.Button, "turn_on");
                // Off navigates inside the app to the monitor page instead of opening a browser,
                // and passes the command's cancellation token along.
                await _navigator.NavigateToMainTab((NavigationUri)"darkWebMonitor", ct);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
