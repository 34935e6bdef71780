/*
 * Drives a card that shows monitor status and, when clicked, either opens a URL or switches to the
 * monitor tab. Activation and every MonitorDataUpdated event both call RefreshContent, which asks
 * the content resolver for the subclass's Placement. A null result hides the card; otherwise the
 * status, subtitle, on-state and action URL are copied onto bindable properties.
 * ViewState.Available and IsAvailable are set together each time, so the zone and the card agree.
 * The click command reads whatever action URL the last refresh that showed the card stored.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Products.Dashboard;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.UI.Commands;
using global::LorbeRel.Core.Interfaces.Analytics;

namespace BrareVan.LorbeRel.Monitor.ViewModels.ProductHub;

internal abstract class MonitorSecuritySuiteCardViewModelBase
    : Screen,
      IActivateAware,
      IAvailabilityState,
      IZoneState<SecuritySuiteZoneViewState>,
      IUiEventHandler<MonitorDataUpdated>
{
    private readonly IMonitorCardContentResolver _contentResolver;
    private readonly ILocalizedUrlWithTrustPassLauncher _urlLauncher;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly INavigator _navigator;
    private bool _isAvailable = true;
    private string? _actionUrl;
    private MonitorNavigationStatus _status;
    /// <summary>
    /// Starts at the off subheading, so the card has a subtitle key before the first refresh
    /// supplies one.
    /// </summary>
    private MonitorTranslationKeys _subtitle = MonitorTranslationKeys.MonitorCardSubheadingOff;
    private bool _isOn;

    public SecuritySuiteZoneViewState ViewState { get; } = new ()
    {
        Available = true,
    };

    /// <summary>
    /// Supplied by each subclass and passed to the resolver on every refresh.
    /// </summary>
    protected abstract MonitorCardPlacement Placement { get; }
    protected abstract string AnalyticsFormReference { get; }

    protected MonitorSecuritySuiteCardViewModelBase(
        IMonitorCardContentResolver contentResolver,
        ILocalizedUrlWithTrustPassLauncher urlLauncher,
        IBridaLiaAnalytics analytics,
        INavigator navigator,
        ICommandFactory commandFactory)
    {
        _contentResolver = contentResolver;
        _urlLauncher = urlLauncher;
        _analytics = analytics;
        _navigator = navigator;
        OnClickCommand = commandFactory.Create("OnClick", OnClick);
    }

    public IAsyncRelayCommand OnClickCommand { get; }

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            // Each setter returns early on an equal value, so a refresh that changes nothing
            // raises no property-change notifications.
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    public MonitorNavigationStatus Status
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

    public MonitorTranslationKeys Subtitle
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
        private set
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
    /// Neither the event data nor the token is used; the card simply re-reads its content from the
    /// resolver.
    /// </summary>
    public Task Handle(MonitorDataUpdated notification, CancellationToken ct) => RefreshContent();

    public Task OnActivate(CancellationToken ct) => RefreshContent();

    /// <summary>
    /// Runs synchronously and returns a completed task, so it can serve both async entry points.
    /// </summary>
    private Task RefreshContent()
    {
        var content = _contentResolver.Resolve(Placement);
        if (content is null)
        {
            HideCard();
            return Task.CompletedTask;
        }

        ShowCard(content);
        return Task.CompletedTask;
    }

    private void ShowCard(MonitorCardContent content)
    {
        ViewState.Available = true;
        IsAvailable = true;
        Status = content.Status;
        Subtitle = content.Subtitle;
        IsOn = content.IsOn;
        _actionUrl = content.ActionUrl;
    }

    /// <summary>
    /// Only availability changes here; status, subtitle, on-state and the action URL keep their
    /// last values.
    /// </summary>
    private void HideCard()
    {
        ViewState.Available = false;
        IsAvailable = false;
    }

    private async Task OnClick(CancellationToken ct)
    {
        _analytics.ButtonClicked(AnalyticsFormReference, "monitor");
        // Analytics is recorded first in both cases. If the last shown content had no action URL,
        // the click falls back to the "darkWebMonitor" main tab.
        if (_actionUrl is not null)
        {
            await _urlLauncher.OpenLocalizedUrlWithTrustPass(_actionUrl);
        }
        else
        {
            await _navigator.NavigateToMainTab((NavigationUri)"darkWebMonitor", ct);
        }
    }
}
