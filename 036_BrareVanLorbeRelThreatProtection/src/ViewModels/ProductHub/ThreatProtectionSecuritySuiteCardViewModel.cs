/*
 * Drives the protection card of the security suite. The card's state comes from three inputs: the
 * run states of three protection features, a pause timer, and whether any malware threat is
 * quarantined. Weak subscriptions to the feature states object and to the threat list recompute
 * the card whenever either changes. Activation also refreshes availability and publishes a request
 * to refresh threats before recomputing. Status, IsOn and Subtitle are stored separately and
 * updated in that order, and a click records analytics and navigates to the threat protection tab.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Lists;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub.Enums;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ProductHub;

public class ThreatProtectionSecuritySuiteCardViewModel : Screen,
    IInitializeAware,
    IActivateAware,
    IZoneState<SecuritySuiteZoneViewState>,
    IEventHandler<ThreatProtectionAvailabilityChanged>
{
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailability;
    private readonly ThreatInfoList _threatInfoList;
    private readonly IEventFacade _eventFacade;
    private readonly IProPauseTimer _proPauseTimer;
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly INavigator _navigator;
    private readonly IThreatProtectionAnalytics _analytics;
    private SecuritySuiteThreatProtectionCardStatus _status;
    private bool _isOn;
    /// <summary>
    /// The card starts with the Off subtitle, which it shows until SetValues first runs while the
    /// card is available.
    /// </summary>
    private ThreatProtectionTranslationKeys _subtitle = ThreatProtectionTranslationKeys.ThreatProtectionProtectProCardTurnOnToBrowseSaferSubtitle;
    private IAsyncRelayCommand _onClickCommand;

    /// <summary>
    /// Unlike the DNS card, this setter notifies only Status. IsOn and Subtitle have their own
    /// fields, which SetBadgeStatus and SetSubtitle update after Status has been set.
    /// </summary>
    public SecuritySuiteThreatProtectionCardStatus Status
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

    public ThreatProtectionTranslationKeys Subtitle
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

    /// <summary>
    /// The setter raises a change notification only when a command instance other than the current
    /// one is assigned.
    /// </summary>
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


    public SecuritySuiteZoneViewState ViewState { get; } = new();

    public ThreatProtectionSecuritySuiteCardViewModel(IThreatProtectionAvailabilityCheck threatProtectionAvailability,
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IProPauseTimer proPauseTimer,
        ThreatInfoList threatInfoList,
        IEventFacade eventFacade,
        INavigator navigator,
        IThreatProtectionAnalytics analytics)
    {
        _threatProtectionAvailability = threatProtectionAvailability;
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _proPauseTimer = proPauseTimer;
        _threatInfoList = threatInfoList;
        _eventFacade = eventFacade;
        _analytics = analytics;
        _navigator = navigator;
        OnClickCommand = new AsyncRelayCommand(OnClick);

        // Both subscriptions go through weak event managers, so the shared feature states object
        // and the threat list do not keep this view model alive. The feature states handler is
        // registered only for changes to the ThreatProtectionState property.
        PropertyChangedEventManager
            .AddHandler(_threatProtectionFeatureStates, OnFeatureStateChanged, nameof(ThreatProtectionFeatureStates.ThreatProtectionState));
        // Any change to the threat list collection reruns SetValues.
        WeakEventManager<ThreatInfoList, NotifyCollectionChangedEventArgs>
            .AddHandler(_threatInfoList, nameof(ThreatInfoList.CollectionChanged), OnThreatsChanged);
    }

    /// <summary>
    /// Initialisation records availability only; the card values are computed later.
    /// </summary>
    public async Task OnInitialize(CancellationToken ct)
    {
        ViewState.Available = await HasValidSubscription();
    }

    /// <summary>
    /// The availability update here does not rerun SetValues. The card values catch up on the next
    /// feature or threat change, or on the next activation.
    /// </summary>
    public async Task Handle(ThreatProtectionAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        ViewState.Available = await HasValidSubscription();
    }

    /// <summary>
    /// Availability is set first because SetValues returns early when the card is unavailable. The
    /// refresh request is published and awaited, and threat list changes that arrive afterwards
    /// recompute through OnThreatsChanged.
    /// </summary>
    public async Task OnActivate(CancellationToken ct)
    {
        ViewState.Available = await HasValidSubscription();
        await _eventFacade.Publish(new RefreshUnifiedThreats(), ct).ConfigureAwait(false);
        SetValues();
    }

    private async Task<bool> HasValidSubscription()
    {
        return await _threatProtectionAvailability.HasValidSubscription().ConfigureAwait(false);
    }

    private void OnFeatureStateChanged(object? sender, PropertyChangedEventArgs e)
    {
        SetValues();
    }

    private void OnThreatsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        SetValues();
    }

    /// <summary>
    /// The order matters because SetBadgeStatus and SetSubtitle both read the Status that
    /// SetCardStatus has just produced.
    /// </summary>
    private void SetValues()
    {
        if (!ViewState.Available)
        {
            return;
        }
        SetCardStatus();
        SetBadgeStatus();
        SetSubtitle();
    }

    /// <summary>
    /// A quarantined file still counts as on. Any other status leaves IsOn unchanged.
    /// </summary>
    private void SetBadgeStatus()
    {
        IsOn = Status switch
        {
            SecuritySuiteThreatProtectionCardStatus.On => true,
            SecuritySuiteThreatProtectionCardStatus.Off => false,
            SecuritySuiteThreatProtectionCardStatus.FileInQuarantine => true,
            _ => IsOn
        };
    }

    /// <summary>
    /// Any status outside the three named ones keeps the current subtitle.
    /// </summary>
    private void SetSubtitle()
    {
        Subtitle = Status switch
        {
            SecuritySuiteThreatProtectionCardStatus.On =>
                ThreatProtectionTranslationKeys.ThreatProtectionProtectProCardManageFeatureSubtitle,
            SecuritySuiteThreatProtectionCardStatus.Off =>
                ThreatProtectionTranslationKeys.ThreatProtectionProtectProCardTurnOnToBrowseSaferSubtitle,
            SecuritySuiteThreatProtectionCardStatus.FileInQuarantine =>
                ThreatProtectionTranslationKeys.ThreatProtectionProtectProCardFileInQuarantineSubtitle,
            _ => Subtitle
        };
    }

    /// <summary>
    /// Off takes precedence over quarantine. For example, when all three features are Disabled and
    /// a malware threat is quarantined, the status is Off; when the pause timer is active, the
    /// status is also Off. Only otherwise does a quarantined malware threat give FileInQuarantine,
    /// and with none the status is On.
    /// </summary>
    private void SetCardStatus()
    {
        if (IsAllFeaturesStopped() || IsAllFeaturesPaused())
        {
            Status = SecuritySuiteThreatProtectionCardStatus.Off;
            return;
        }

        if (HasQuarantinedFile())
        {
            Status = SecuritySuiteThreatProtectionCardStatus.FileInQuarantine;
            return;
        }

        Status = SecuritySuiteThreatProtectionCardStatus.On;
    }

    /// <summary>
    /// The origin and feature labels are fixed here. FileInQuarantine is reported with the
    /// "some_features_off" action.
    /// </summary>
    private Task OnClick(CancellationToken ct)
    {
        var eventAction = Status switch
        {
            SecuritySuiteThreatProtectionCardStatus.On => "manage_feature",
            SecuritySuiteThreatProtectionCardStatus.Off => "turn_on",
            SecuritySuiteThreatProtectionCardStatus.FileInQuarantine => "some_features_off",
            _ => string.Empty
        };
        _analytics.ButtonClicked("product_hub",
            "protect",
            eventAction);
        return _navigator.NavigateToThreatProtectionTab();
    }

    private bool IsAllFeaturesPaused()
    {
        return _proPauseTimer.IsActive;
    }

    /// <summary>
    /// Only threats in the Malware category with Quarantined status count. An empty list gives
    /// false.
    /// </summary>
    private bool HasQuarantinedFile()
    {
        return _threatInfoList.Any(threat =>
            threat.Category == UnifiedThreatCategory.Malware && threat.Status == ThreatStatus.Quarantined);
    }

    /// <summary>
    /// All three features must be Disabled for this to be true; a single feature in any other run
    /// state gives false. A null feature states object fails the pattern and also gives false.
    /// </summary>
    private bool IsAllFeaturesStopped()
    {
        return _threatProtectionFeatureStates
            is { AntiMalwareState: TpFeatureRunState.Disabled }
            and { AdvancedBrowsingProtectionState: TpFeatureRunState.Disabled }
            and { AdAndTrackerBlockerState: TpFeatureRunState.Disabled };
    }
}
