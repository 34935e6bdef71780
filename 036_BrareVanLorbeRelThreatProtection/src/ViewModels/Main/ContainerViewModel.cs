/*
 * Drives the Threat Protection navigation tab: it picks one inner screen to pass lifecycle calls
 * to and keeps the tab icon's status bubble and tooltip in line with protection state. The state
 * arrives from several places: property changes on the feature-state registry, changes to the
 * threat list, pushed VPN and CyberSec events, language changes, and two queries that
 * RefreshDisplayState runs on initialize, activate and availability change. Every one of these
 * paths ends in UpdateIcon, which recomputes the bubble from the two cached flags, the feature
 * states and the threat list. The constructor registers all the subscriptions, and Dispose removes
 * the same set.
 */
using Caliburn.Micro;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using IconState = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Lists;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main;

/// <summary>
/// Conductor for the tab. It holds one chosen child in ScreenToUse and sends the initialize,
/// activate, deactivate, after-navigation and icon-click calls to that child.
/// </summary>
public class ContainerViewModel : Conductor<IThreatProtectionContainer>.Collection.OneActive,
    IThreatProtectionContainer,
    IMainZoneTabIconClickAware,
    IInitializeAware,
    IActivateAware,
    IDeactivateAware,
    IAfterNavigation,
    IEventHandler<VulnerabilityDetectionAppsCountRetrieved>,
    IIconState,
    ITooltip,
    IAvailabilityState,
    IAvailabilityChangeAware,
    ITabClickAware,
    IDisposable
{
    /// <summary>
    /// The bubble starts as None and only changes after the first UpdateIcon call. Views read this
    /// same instance, because its BubbleState is mutated in place rather than the object being
    /// replaced.
    /// </summary>
    public IconState.Icon Icon { get; } = new()
    {
        Active = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationThreatProtectionFilledMd,
        Inactive = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.NavigationThreatProtectionMd,
        BubbleState = IconState.BubbleState.None
    };

    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly ThreatInfoList _threatInfoList;
    private readonly IEventTarget _eventTarget;
    private readonly IQuery _query;
    private readonly IQuerySource _querySource;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<ContainerViewModel> _logger;
    private readonly ITranslationProvider _translationProvider;
    private readonly IBridaLiaUiEvents _bridaLiaUiEvents;
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ProtectContainerViewModel _protectContainerScreen;

    /// <summary>
    /// Set from the CyberSecActiveState event and from the GetCyberSecActiveState query. When true,
    /// ResolveBubbleState looks only at the VPN flag.
    /// </summary>
    private bool _isLiteProtectionActive;
    /// <summary>
    /// Set directly from the pushed VPN event. The query path sets it to the inverse of the
    /// GetCyberSecSomeFeaturesOff result.
    /// </summary>
    private bool _isVpnConnected;
    /// <summary>
    /// Stays null until OnInitialize runs TryUpdateActiveView, so the forwarding members need
    /// OnInitialize to have run first.
    /// </summary>
    private IThreatProtectionContainer _screenToUse;
    public IThreatProtectionContainer ScreenToUse
    {
        get => _screenToUse;
        private set
        {
            if (Equals(_screenToUse, value))
            {
                return;
            }

            _screenToUse = value;
            NotifyOfPropertyChange(nameof(ScreenToUse));
        }
    }

    private string _tooltipText = string.Empty;

    public ContainerViewModel(
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
        ThreatInfoList threatInfoList,
        IEventTarget eventTarget,
        IQuery query,
        IQuerySource querySource,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IBridaLiaUiEvents bridaLiaUiEvents,
        IThreatProtectionAnalytics analytics,
        ILogger<ContainerViewModel> logger,
        ProtectContainerViewModel protectContainerScreen)
    {
        _translationProvider = translationProvider;
        _bridaLiaUiEvents = bridaLiaUiEvents;
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _logger = logger;
        _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        _threatInfoList = threatInfoList;
        _eventTarget = eventTarget;
        _query = query;
        _querySource = querySource;
        _eventFacade = eventFacade;
        _analytics = analytics;
        _protectContainerScreen = protectContainerScreen;

        // The empty property name makes this handler run for any property change on the registry.
        // The second registration also fires for VulnerabilityScannerState, so a change to that
        // property runs UpdateIcon twice.
        _translationProvider.ExecuteOnLanguageChanged(OnLanguageChange);
        PropertyChangedEventManager.AddHandler(_threatProtectionFeatureStates, HandleThreatProtectionStateChanged, string.Empty);
        PropertyChangedEventManager.AddHandler(_threatProtectionFeatureStates, HandleUpdateDisplayState, nameof(_threatProtectionFeatureStates.VulnerabilityScannerState));
        WeakEventManager<ThreatInfoList, NotifyCollectionChangedEventArgs>.AddHandler(_threatInfoList, nameof(_threatInfoList.CollectionChanged), HandleThreatsChanged);

        _eventTarget.Subscribe<VpnConnectionStatePushed>(HandleVpnConnectionStatePushed);
        _eventTarget.Subscribe<CyberSecActiveState>(HandleCyberSecActiveState);

        // Links the protect screen's lifecycle to this conductor, so the child is conducted by
        // this view model even before it is chosen as ScreenToUse.
        _protectContainerScreen.ConductWith(this);
    }

    public string TooltipText
    {
        get => _tooltipText;
        private set
        {
            // Ordinal comparison means that if a recompute produces the same string, no change
            // notification is raised.
            if (string.Equals(_tooltipText, value, StringComparison.Ordinal))
            {
                return;
            }

            _tooltipText = value;
            NotifyOfPropertyChange(nameof(TooltipText));
        }
    }

    private bool _isAvailable;
    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    /// <summary>
    /// Availability is updated before the display refresh, so bindings see the new IsAvailable
    /// value before the icon is recomputed.
    /// </summary>
    public async Task OnAvailabilityChange(CancellationToken ct)
    {
        IsAvailable = await _threatProtectionAvailabilityCheck.IsMenuVisible(ct);
        await RefreshDisplayState(ct);
    }

    public Task OnMainZoneTabIconClick(CancellationToken ct) =>
        ScreenToUse.OnMainZoneTabIconClick(ct);

    /// <summary>
    /// The order here matters: the availability and icon state come first, then a threat refresh is
    /// published without waiting for it, then ScreenToUse is chosen, and only then is the chosen
    /// child initialized. If that last call ran before TryUpdateActiveView, ScreenToUse would still
    /// be null.
    /// </summary>
    public async Task OnInitialize(CancellationToken ct)
    {
        IsAvailable = await _threatProtectionAvailabilityCheck.IsMenuVisible(ct);
        await RefreshDisplayState(ct);
        _eventFacade.PublishAndForget(new RefreshUnifiedThreats());
        await TryUpdateActiveView(ct);
        await ScreenToUse.OnInitialize(ct);
    }

    public async Task OnActivate(CancellationToken ct)
    {
        await RefreshDisplayState(ct);
        await ScreenToUse.OnActivate(ct);
    }

    public Task OnDeactivate(CancellationToken ct) =>
        ScreenToUse.OnDeactivate(ct);

    public Task OnAfterNavigation(NavigationArgs args, CancellationToken ct) =>
        ScreenToUse.OnAfterNavigation(args, ct);

    private async Task TryUpdateActiveView(CancellationToken ct)
    {
        // Always selects the protect container. The debug log records the concrete type that was
        // picked.
        ScreenToUse = _protectContainerScreen;
        _logger.LogDebug("using TP main tab: {tpMainTab}", ScreenToUse.GetType().Name);
    }

    /// <summary>
    /// The message content is ignored; the event only triggers a recompute of the bubble and
    /// tooltip.
    /// </summary>
    public Task Handle(VulnerabilityDetectionAppsCountRetrieved message, CancellationToken ct)
    {
        UpdateIcon();
        return Task.CompletedTask;
    }

    private Task HandleCyberSecActiveState(CyberSecActiveState notification, CancellationToken ct)
    {
        _isLiteProtectionActive = notification.CyberSecActive;
        UpdateIcon();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Both queries must succeed before either cached flag is overwritten. If either throws, the
    /// error is logged, the earlier values are kept, and the icon is still recomputed from them.
    /// </summary>
    private async Task RefreshDisplayState(CancellationToken ct)
    {
        try
        {
            var isLiteProtectionActive = await _querySource.Query<GetCyberSecActiveState, bool>(new(), ThreatProtectionException.FromPipeError, ct).ConfigureAwait(false);
            var isVpnDisconnected = await _query.Query<GetCyberSecSomeFeaturesOff, bool>(new(), ThreatProtectionException.FromPipeError, ct: ct).ConfigureAwait(false);

            _isVpnConnected = !isVpnDisconnected;
            _isLiteProtectionActive = isLiteProtectionActive;
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to refresh Threat Protection Lite state");
        }

        UpdateIcon();
    }

    private Task HandleVpnConnectionStatePushed(VpnConnectionStatePushed notification, CancellationToken ct)
    {
        _isVpnConnected = notification.VpnConnected;
        UpdateIcon();
        return Task.CompletedTask;
    }

    public async Task OnTabClicked(CancellationToken ct)
    {
        // The analytics label depends on the subscription: "protect_screen" for a valid
        // subscription, "protect_screen_lite" otherwise.
        var isUserPremium = await _threatProtectionAvailabilityCheck.HasValidSubscription().ConfigureAwait(false);
        _analytics.ButtonClicked(string.Empty, isUserPremium ? "protect_screen" : "protect_screen_lite");
    }

    /// <summary>
    /// The Lite path takes precedence. For example, if Lite is active and the VPN is disconnected,
    /// the result is Error even when the threat list is empty. If Lite is inactive and none of the
    /// three features is Enabled, the result is None whatever the threat list holds. If one feature
    /// is Enabled and any threat reports a recommended action, the result is Error; otherwise it is
    /// Success.
    /// </summary>
    private IconState.BubbleState ResolveBubbleState()
    {
        if (_isLiteProtectionActive)
        {
            return _isVpnConnected
                ? IconState.BubbleState.Success
                : IconState.BubbleState.Error;
        }

        if (!IsProtectionEnabled())
        {
            return IconState.BubbleState.None;
        }

        return HasUnresolvedThreats()
                 ? IconState.BubbleState.Error
                : IconState.BubbleState.Success;
    }

    private void UpdateIcon()
    {
        var currentState = ResolveBubbleState();
        Icon.BubbleState = currentState;

        // Each bubble state maps to one tooltip key: Success gives On, Error gives ActionNeeded,
        // and None (or any other state) gives Off.
        TooltipText = currentState switch
        {
            IconState.BubbleState.Success => ThreatProtectionTranslationKeys.ProtectNavigationTooltipOn.GetEnumValue(),
            IconState.BubbleState.Error => ThreatProtectionTranslationKeys.ProtectNavigationTooltipActionNeeded.GetEnumValue(),
            _ => ThreatProtectionTranslationKeys.ProtectNavigationTooltipOff.GetEnumValue()
        };
    }

    /// <summary>
    /// Recomputes the icon and tooltip after a language change, so the tooltip is set again from
    /// its key.
    /// </summary>
    private void OnLanguageChange(object? sender, EventArgs e)
    {
        UpdateIcon();
    }

    /// <summary>
    /// Scans the whole threat list on every icon update. An empty list counts as having no
    /// unresolved threats.
    /// </summary>
    private bool HasUnresolvedThreats() =>
        _threatInfoList.Any(threat => threat.IsRecommendedAction());

    /// <summary>
    /// Protection counts as enabled if any one of these three feature states is exactly Enabled.
    /// Other run states, and VulnerabilityScannerState, do not count.
    /// </summary>
    private bool IsProtectionEnabled() =>
        IsFeatureEnabled(_threatProtectionFeatureStates.AntiMalwareState) ||
        IsFeatureEnabled(_threatProtectionFeatureStates.AdvancedBrowsingProtectionState) ||
        IsFeatureEnabled(_threatProtectionFeatureStates.AdAndTrackerBlockerState);

    private static bool IsFeatureEnabled(TpFeatureRunState runState) =>
        runState == TpFeatureRunState.Enabled;

    // https://github.com/dotnet/wpf/issues/5133
    // Event handlers are stored as weak references, and must be non-static to prevent garbage collection.
    internal void HandleThreatProtectionStateChanged(object? sender, PropertyChangedEventArgs args)
    {
        UpdateIcon();
    }

    private void HandleUpdateDisplayState(object? sender, PropertyChangedEventArgs args)
    {
        UpdateIcon();
    }

    private void HandleThreatsChanged(object? sender, NotifyCollectionChangedEventArgs args)
    {
        UpdateIcon();
    }

    /// <summary>
    /// Each subscription made in the constructor is removed here with the same handler and the same
    /// property name. Any new subscription needs a matching removal here.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChange);
        PropertyChangedEventManager.RemoveHandler(_threatProtectionFeatureStates, HandleThreatProtectionStateChanged, string.Empty);
        PropertyChangedEventManager.RemoveHandler(_threatProtectionFeatureStates, HandleUpdateDisplayState, nameof(_threatProtectionFeatureStates.VulnerabilityScannerState));
        WeakEventManager<ThreatInfoList, NotifyCollectionChangedEventArgs>.RemoveHandler(_threatInfoList, nameof(_threatInfoList.CollectionChanged), HandleThreatsChanged);
        _eventTarget.Unsubscribe<VpnConnectionStatePushed>(HandleVpnConnectionStatePushed);
        _eventTarget.Unsubscribe<CyberSecActiveState>(HandleCyberSecActiveState);
    }
}
