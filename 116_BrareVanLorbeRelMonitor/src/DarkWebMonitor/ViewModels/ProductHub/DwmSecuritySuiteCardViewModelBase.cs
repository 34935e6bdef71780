/*
 * Drives a security suite card from the monitor manager's current data: availability, a status,
 * title and subtitle translation keys, and an on/off badge, each raising property change
 * notifications. OnActivate and every MonitorDataUpdated notification call SetValues, which
 * recomputes everything from scratch. Status is computed first because the subtitle and badge are
 * derived from it. A click runs OnClickCommand, which picks its action by Status: it logs an
 * analytics event tagged with the subclass's source reference, then opens a leaks or dashboard web
 * page or navigates to the in-app monitor tab.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.Monitor.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.Products.Dashboard;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.ViewModels.ProductHub;

internal class DwmSecuritySuiteCardViewModelBase : Screen,
    IActivateAware,
    IAvailabilityState,
    IZoneState<SecuritySuiteZoneViewState>,
    IUiEventHandler<MonitorDataUpdated>
{
    private readonly IBrowser _browser;
    private readonly IMonitorAccessStatus _featureAccessStatus;
    private readonly IOptionsMonitor<DarkWebMonitorProductSettings> _remoteSettings;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    private readonly INavigator _navigator;
    private readonly IMonitorManager _monitorManager;
    private readonly IBridaLiaUiEvents _events;
    /// <summary>
    /// Created once in the constructor; derived classes may replace it through the protected
    /// setter.
    /// </summary>
    private IAsyncRelayCommand _onClickCommand;
    /// <summary>
    /// Starts true, matching ViewState.Available, so the card counts as available until the first
    /// refresh says otherwise.
    /// </summary>
    private bool _isAvailable = true;
    private DwmSecuritySuiteCardStatus _status;
    /// <summary>
    /// Title and subtitle keep these keys until SetValues has run once with available data.
    /// </summary>
    private DarkWebMonitorTranslationKeys _title = DarkWebMonitorTranslationKeys.DarkWebMonitorProTitle;
    private DarkWebMonitorTranslationKeys _subtitle = DarkWebMonitorTranslationKeys.DarkWebMonitorCardTurnOn;
    private bool _isOn;

    /// <summary>
    /// The same instance is mutated in SetValues, so changing Available raises no notification for
    /// ViewState itself.
    /// </summary>
    public SecuritySuiteZoneViewState ViewState { get; } = new() { Available = true };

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
            NotifyOfPropertyChange();
        }
    }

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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Set from Status by SetBadge; the setter is public, so other code can also change it.
    /// </summary>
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
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Empty in this base; subclasses override it to tag click analytics with their own source
    /// string.
    /// </summary>
    protected virtual string AnalyticsFromReference => string.Empty;

    public DwmSecuritySuiteCardViewModelBase(
        IMonitorManager monitorManager,
        IOptionsMonitor<DarkWebMonitorProductSettings> remoteSettings,
        ITrustPassUrlProvider trustPassUrlProvider,
        IBridaLiaUiEvents events,
        ILocalizedUrlProvider localizedUrlProvider,
        IBrowser browser,
        IMonitorAccessStatus featureAccessStatus,
        INavigator navigator)
    {
        _monitorManager = monitorManager;
        _remoteSettings = remoteSettings;
        _trustPassUrlProvider = trustPassUrlProvider;
        _events = events;
        _localizedUrlProvider = localizedUrlProvider;
        _browser = browser;
        _featureAccessStatus = featureAccessStatus;
        _navigator = navigator;

        // The command invokes OnClick and supplies it a cancellation token.
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    /// <summary>
    /// Recomputes all card state on each data update; the notification's contents are not read.
    /// </summary>
    public Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        SetValues();

        return Task.CompletedTask;
    }

    public Task OnActivate(CancellationToken ct)
    {
        SetValues();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Availability needs both CurrentData and its Summary. When either is null the method returns
    /// early, so Status, Title, Subtitle and IsOn keep their last values.
    /// </summary>
    private void SetValues()
    {
        var isAvailable = _monitorManager.CurrentData?.Summary is not null;
        ViewState.Available = isAvailable;
        IsAvailable = isAvailable;
        if (!isAvailable)
        {
            return;
        }

        // SetStatus must run before SetSubtitle and SetBadge, which both read Status; SetTitle
        // depends only on access status.
        SetStatus();
        SetTitle();
        SetSubtitle();
        SetBadge();
    }

    private void SetStatus()
    {
        // Only an explicit false means Off; CurrentData is already known non-null here, so any
        // other value falls through to On or LeaksFound.
        if (_monitorManager.CurrentData?.EffectiveIsEnabled == false)
        {
            Status = DwmSecuritySuiteCardStatus.Off;
            return;
        }

        // Status may become On and then LeaksFound in one call, raising two change notifications.
        // Example: 3 unresolved breaches gives LeaksFound; 0 leaves On.
        Status = DwmSecuritySuiteCardStatus.On;
        if (_monitorManager.CurrentData?.Summary?.TotalUnresolvedBreaches > 0)
        {
            Status = DwmSecuritySuiteCardStatus.LeaksFound;
        }
    }

    private void SetBadge()
    {
        // On and LeaksFound both light the badge and Off clears it; any other status keeps the
        // current value.
        IsOn = Status switch
        {
            DwmSecuritySuiteCardStatus.On => true,
            DwmSecuritySuiteCardStatus.LeaksFound => true,
            DwmSecuritySuiteCardStatus.Off => false,
            _ => IsOn
        };
    }

    /// <summary>
    /// Chosen from the user's pro access status, independent of the monitor data.
    /// </summary>
    private void SetTitle() =>
        Title = _featureAccessStatus.IsProEnabledForUser
            ? DarkWebMonitorTranslationKeys.DarkWebMonitorProTitle
            : DarkWebMonitorTranslationKeys.DarkWebMonitorTitle;

    private void SetSubtitle()
    {
        // Any status outside the three known values keeps the current subtitle.
        Subtitle = Status switch
        {
            DwmSecuritySuiteCardStatus.On => DarkWebMonitorTranslationKeys.DarkWebMonitorCardNoLeaks,
            DwmSecuritySuiteCardStatus.LeaksFound => DarkWebMonitorTranslationKeys.DarkWebMonitorCardLeaksFound,
            DwmSecuritySuiteCardStatus.Off => DarkWebMonitorTranslationKeys.DarkWebMonitorCardTurnOn,
            _ => Subtitle
        };
    }

    /// <summary>
    /// Reads LeaksUrl from the current remote settings on each click, so setting changes apply
    /// without recreating the view model; the URL gets trust pass data added, is localized, then
    /// opened in the browser.
    /// </summary>
    private async Task OpenLeaksUrl()
    {
        string leaksUrl = _remoteSettings.CurrentValue.LeaksUrl;
        var url = await _trustPassUrlProvider.GetUrlWithTrustPass(leaksUrl);
        url = _localizedUrlProvider.Localize(url);
        await _browser.Open(url.ToString());
    }

    /// <summary>
    /// Same pipeline as OpenLeaksUrl, using DashboardUrl instead.
    /// </summary>
    private async Task OpenDashboardUrl()
    {
        string dashboardUrl = _remoteSettings.CurrentValue.DashboardUrl;
        var url = await _trustPassUrlProvider.GetUrlWithTrustPass(dashboardUrl);
        url = _localizedUrlProvider.Localize(url);
        await _browser.Open(url.ToString());
    }

    /// <summary>
    /// Each branch reports the click with its own item name before acting. Only the Off branch
    /// passes the cancellation token on. A Status outside the three handled values throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private async Task OnClick(CancellationToken ct)
    {
        switch (Status)
        {
            case DwmSecuritySuiteCardStatus.LeaksFound:
                _events.ItemClicked(AnalyticsFromReference, "dwm", UIItemType.Button, "leaks_found");
                await OpenLeaksUrl();
                break;
            case DwmSecuritySuiteCardStatus.Off:
                _events.ItemClicked(AnalyticsFromReference, "dwm", UIItemType.Button, "turn_on");
                await _navigator.NavigateToMainTab(AppUrlSection.DarkWebMonitor, ct);
                break;
            case DwmSecuritySuiteCardStatus.On:
                _events.ItemClicked(AnalyticsFromReference, "dwm", UIItemType.Button, "no_leaks");
                await OpenDashboardUrl();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
