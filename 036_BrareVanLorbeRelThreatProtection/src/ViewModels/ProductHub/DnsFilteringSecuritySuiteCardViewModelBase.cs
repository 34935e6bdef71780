/*
 * Drives a security suite card for DNS filtering. Lifecycle hooks and availability-change events
 * recompute availability into both IsAvailable and the shared ViewState. On activation, and only
 * when the card is available, two in-process queries decide whether the card shows On, Off or
 * SomeFeaturesOff. The badge and subtitle keys are computed from Status rather than stored. A
 * click records an analytics event labelled by the subclass's origin and opens the threat
 * protection tab.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Products.Dashboard;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub.Enums;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub;

internal class DnsFilteringSecuritySuiteCardViewModelBase : Screen,
    IInitializeAware,
    IActivateAware,
    IZoneState<SecuritySuiteZoneViewState>,
    IAvailabilityState,
    IEventHandler<ThreatProtectionAvailabilityChanged>
{
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailability;
    private readonly IQuerySource _query;
    private readonly INavigator _navigator;
    private readonly IThreatProtectionAnalytics _analytics;
    private SecuritySuiteDnsFilteringCardStatus _status;
    private bool _isAvailable;

    public SecuritySuiteDnsFilteringCardStatus Status
    {
        get => _status;
        // BadgeText, Subtitle and IsOn have no fields of their own and are derived from Status, so
        // this setter raises their change notifications as well. Without those notifications,
        // bindings to them would keep showing the old status.
        private set
        {
            if (_status == value)
            {
                return;
            }

            _status = value;

            NotifyOfPropertyChange(nameof(IsOn));
            NotifyOfPropertyChange(nameof(BadgeText));
            NotifyOfPropertyChange(nameof(Subtitle));
            NotifyOfPropertyChange(nameof(Status));
        }
    }

    public bool IsOn => Status == SecuritySuiteDnsFilteringCardStatus.On;

    /// <summary>
    /// Any status outside the three named ones falls back to the Off badge.
    /// </summary>
    public ThreatProtectionTranslationKeys BadgeText => Status switch
    {
        SecuritySuiteDnsFilteringCardStatus.On =>
            ThreatProtectionTranslationKeys.ThreatProtectionProtectLiteCardOnBadge,
        SecuritySuiteDnsFilteringCardStatus.Off =>
            ThreatProtectionTranslationKeys.ThreatProtectionProtectLiteCardOffBadge,
        SecuritySuiteDnsFilteringCardStatus.SomeFeaturesOff =>
            ThreatProtectionTranslationKeys.ThreatProtectionProtectLiteCardNotActiveBadge,
        _ => ThreatProtectionTranslationKeys.ThreatProtectionProtectLiteCardOffBadge
    };

    /// <summary>
    /// Any unrecognised status falls back to the turn-on subtitle, matching the Off case.
    /// </summary>
    public ThreatProtectionTranslationKeys Subtitle => Status switch
    {
        SecuritySuiteDnsFilteringCardStatus.On =>
            ThreatProtectionTranslationKeys.ThreatProtectionProtectLiteCardManageFeatureSubtitle,
        SecuritySuiteDnsFilteringCardStatus.Off =>
            ThreatProtectionTranslationKeys.ThreatProtectionProtectLiteCardTurnOnToBrowseSaferSubtitle,
        SecuritySuiteDnsFilteringCardStatus.SomeFeaturesOff =>
            ThreatProtectionTranslationKeys.ThreatProtectionProtectLiteCardVpnConnectionRequiredSubtitle,
        _ => ThreatProtectionTranslationKeys.ThreatProtectionProtectLiteCardTurnOnToBrowseSaferSubtitle
    };

    /// <summary>
    /// This zone state is exposed through IZoneState and is kept equal to IsAvailable by
    /// CheckAvailability.
    /// </summary>
    public SecuritySuiteZoneViewState ViewState { get; } = new();
    public IAsyncRelayCommand OnClickCommand { get; }

    /// <summary>
    /// The base class reports an empty origin; the subclasses override this with their placement
    /// label.
    /// </summary>
    protected virtual string AnalyticsFromReference => string.Empty;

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

    public DnsFilteringSecuritySuiteCardViewModelBase(IThreatProtectionAvailabilityCheck threatProtectionAvailability,
        IQuerySource query,
        IThreatProtectionAnalytics analytics,
        INavigator navigator)
    {
        _threatProtectionAvailability = threatProtectionAvailability;
        _query = query;
        _analytics = analytics;
        _navigator = navigator;

        // The command passes its cancellation token through to OnClick.
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    /// <summary>
    /// Initialisation only settles availability; Status keeps its default until the first
    /// activation.
    /// </summary>
    public Task OnInitialize(CancellationToken ct)
    {
        return CheckAvailability();
    }

    /// <summary>
    /// An availability change updates only the availability flags. Status is not queried again
    /// until the next activation.
    /// </summary>
    public Task Handle(ThreatProtectionAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        return CheckAvailability();
    }

    /// <summary>
    /// Availability must be settled before the status queries because they are skipped when the
    /// card is unavailable. In that case Status keeps whatever value it last had.
    /// </summary>
    public async Task OnActivate(CancellationToken ct)
    {
        await CheckAvailability().ConfigureAwait(false);

        if (!IsAvailable)
        {
            return;
        }

        await SetCardStatus(ct).ConfigureAwait(false);
    }

    /// <summary>
    /// The second query runs only when the first one returns true. For example, enabled=false gives
    /// Off with one query; enabled=true and anyOff=true gives SomeFeaturesOff; enabled=true and
    /// anyOff=false gives On. ThreatProtectionException.FromPipeError is passed to each query
    /// together with the request and the token.
    /// </summary>
    private async Task SetCardStatus(CancellationToken ct)
    {
        var isProtectiveDnsFilteringEnabled =
            await _query.Query<GetCyberSecState, bool>(new GetCyberSecState(),
                ThreatProtectionException.FromPipeError,
                ct).ConfigureAwait(false);

        if (!isProtectiveDnsFilteringEnabled)
        {
            Status = SecuritySuiteDnsFilteringCardStatus.Off;
            return;
        }

        var isAnyFeatureOff = await _query.Query<GetCyberSecSomeFeaturesOff, bool>(new GetCyberSecSomeFeaturesOff(),
                ThreatProtectionException.FromPipeError,
                ct)
            .ConfigureAwait(false);

        Status = isAnyFeatureOff
            ? SecuritySuiteDnsFilteringCardStatus.SomeFeaturesOff
            : SecuritySuiteDnsFilteringCardStatus.On;
    }

    /// <summary>
    /// Each status is mapped to an analytics action, and any other value is reported with an empty
    /// action. Navigation to the threat protection tab happens whatever the status is.
    /// </summary>
    private Task OnClick(CancellationToken ct)
    {
        var eventAction = Status switch
        {
            SecuritySuiteDnsFilteringCardStatus.On => "manage_feature",
            SecuritySuiteDnsFilteringCardStatus.Off => "turn_on",
            SecuritySuiteDnsFilteringCardStatus.SomeFeaturesOff => "some_features_off",
            _ => string.Empty
        };
        _analytics.ButtonClicked(AnalyticsFromReference, "protect_lite", eventAction);
        return _navigator.NavigateToThreatProtectionTab();
    }

    private async Task CheckAvailability()
    {
        var hasValidSubscription = !await _threatProtectionAvailability.HasValidSubscription();
        // Both flags receive the same value, so the card's own binding and the zone host's view
        // state agree.
        IsAvailable = hasValidSubscription;
        ViewState.Available = hasValidSubscription;
    }
}
