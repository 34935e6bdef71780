/*
 * Hosts the Threat Protection area as a Caliburn.Micro conductor with a single active breadcrumb,
 * which is either the start screen or the deprecated screen depending on the availability check.
 * Activation runs in a fixed order: the container activates itself, publishes analytics,
 * prelaunches when not deprecated, then waits until SetReady is called. Only after that does it
 * pick the root screen and subscribe to availability changes. Deactivation resets that readiness
 * gate, clears the active crumb and unsubscribes. Deep navigation maps the request's "to" value to
 * a sub-screen and raises NavigationRequested, and the title switches between the full and lite
 * keys based on subscription status.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using RalsaFen.Controls.Controls.Navigation;
using RalsaFen.Controls.History;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Pages;
using LorbeRel.Core;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main;

public class ThreatProtectionContainerViewModel
    : Conductor<IBreadcrumb>.Collection.OneActive,
        IBreadcrumbHost,
        IThreatProtectionContainer,
        IMainZoneTabIconClickAware,
        IInitializeAware,
        IActivateAware,
        IDeactivateAware,
        IActivateWithArgsAware,
        IEventHandler<ThreatProtectionAvailabilityChanged>,
        INotificationHandler<ThreatProtectionAvailabilityChanged>
{
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionPrelauncher _prelauncher;
    private readonly ILogger<ThreatProtectionContainerViewModel> _logger;
    private readonly ThreatProtectionStartScreenViewModel _startScreen;
    private readonly ThreatProtectionDeprecatedScreenViewModel _deprecatedScreen;
    private IHistoryManager _historyManager;
    private IBreadcrumb _activeCrumb;
    /// <summary>
    /// Gate awaited by OnActivate and completed by SetReady. It is replaced on every deactivation,
    /// so each new activation waits for a fresh SetReady call.
    /// </summary>
    private ExtendedTaskCompletionSource _breadcrumbsIsReady = new();
    /// <summary>
    /// Lite title is shown until the subscription check run from OnInitialize finishes.
    /// </summary>
    private TranslationKeys _threatProtectionTitle = TranslationKeys.ThreatProtectionLiteTitle;

    public ThreatProtectionContainerViewModel(
        IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
        ThreatProtectionStartScreenViewModel startScreen,
        ThreatProtectionDeprecatedScreenViewModel deprecatedScreen,
        IHistoryManager historyManager,
        IEventFacade eventFacade,
        IThreatProtectionPrelauncher prelauncher,
        ILogger<ThreatProtectionContainerViewModel> logger)
    {
        HistoryManager = historyManager;
        _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;

        _startScreen = startScreen;
        // The start screen is tied to this conductor's lifecycle here, while the deprecated screen
        // is only activated when it becomes ActiveCrumb.
        _startScreen.ConductWith(this);

        _deprecatedScreen = deprecatedScreen;

        _eventFacade = eventFacade;
        _prelauncher = prelauncher;
        _logger = logger;
    }

    /// <summary>
    /// Handlers receive the breadcrumb to show. The deep-link and tab-click paths only raise this
    /// event and do not activate the crumb themselves.
    /// </summary>
    public event EventHandler<IBreadcrumb>? NavigationRequested;

    public IHistoryManager HistoryManager
    {
        get => _historyManager;
        set
        {
            if (Equals(_historyManager, value))
            {
                return;
            }

            _historyManager = value;
            NotifyOfPropertyChange();
        }
    }

    public IBreadcrumb? ActiveCrumb
    {
        get => _activeCrumb;
        set
        {
            if (Equals(_activeCrumb, value))
            {
                return;
            }

            // The item is activated before the change notification is sent. Because of the Equals
            // guard, assigning the already-active crumb activates nothing again.
            _activeCrumb = value;
            OnActiveCrumbChanged();
            NotifyOfPropertyChange();
        }
    }

    public TranslationKeys ThreatProtectionTitle
    {
        get => _threatProtectionTitle;
        set
        {
            if (_threatProtectionTitle == value)
            {
                return;
            }

            _threatProtectionTitle = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// TrySetResult makes repeated calls harmless until OnDeactivate swaps in a new gate.
    /// </summary>
    public void SetReady() => _breadcrumbsIsReady.TrySetResult();

    public Task OnInitialize(CancellationToken ct)
    {
        // Not awaited, so initialization does not wait on the subscription check.
        ChangeThreatProtectionTitleText().SafeIgnore();
        return Task.CompletedTask;
    }

    public async Task OnActivate(CancellationToken ct)
    {
        await this.ActivateAsync();

        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Feature, "threat_protection_dashboard"), ct);

        if (!await _threatProtectionAvailabilityCheck.IsDeprecated())
        {
            _prelauncher.Prelaunch().SafeIgnore();
        }

        // Activation pauses here until SetReady runs. Without that call, no root screen is chosen
        // and no availability subscription is made.
        await _breadcrumbsIsReady.Task;

        ActivateMainView().SafeIgnore();

        // Subscribing only after the gate opens means availability changes arriving earlier are
        // not received through the event facade.
        _eventFacade.Subscribe<ThreatProtectionAvailabilityChanged>(Handle);
    }

    public Task OnDeactivate(CancellationToken ct)
    {
        // A fresh gate forces the next OnActivate to wait for SetReady again.
        _breadcrumbsIsReady = new ExtendedTaskCompletionSource();
        // Null passes the setter but OnActiveCrumbChanged skips activation for null.
        ActiveCrumb = null;
        _eventFacade.Unsubscribe<ThreatProtectionAvailabilityChanged>(Handle);
        return this.DeactivateAsync(false);
    }

    public async Task OnActivateWith(NavigationRequest navigationRequest, CancellationToken ct)
    {
        // For example, a "to" value equal to AntiMalwareUriToken resolves to the anti-malware
        // screen, while an unrecognised value falls back to the start screen.
        var navigationTarget = navigationRequest.Uri.GetSingleValue("to");

        var breadcrumbToActivate = await GetBreadcrumbToActivate(navigationTarget);

        NavigationRequested?.Invoke(this, breadcrumbToActivate);

        if (navigationRequest.Source == NavigationSource.DeepLink)
        {
            _eventFacade.PublishAndForget(new AnalyticsEvent(
                UIAnalyticItemType.Feature,
                "threat_protection_dashboard_from_deeplink"), ct);
        }

        // Only a notification-sourced request for the anti-malware screen expands its settings and
        // scrolls it to its history.
        if (navigationRequest.Source == NavigationSource.Notification &&
            breadcrumbToActivate == _startScreen.AntiMalwareScreen)
        {
            _startScreen.AntiMalwareScreen.AreSettingsExpanded = true;
            _startScreen.AntiMalwareScreen.ScrollToHistory().SafeIgnore();
        }
    }

    public async Task OnMainZoneTabIconClick(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.TabBarItem,
            "threat_protection_dashboard"), ct);

        _logger.LogUserJourneyEvent("ThreatProtectionTabClicked");

        // When deprecated, a tab click still records analytics and the log entry but requests no
        // navigation.
        if (await _threatProtectionAvailabilityCheck.IsDeprecated())
        {
            return;
        }

        NavigationRequested?.Invoke(this, _startScreen);
    }

    public async Task Handle(ThreatProtectionAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        // Handle can be reached through the event facade subscription and also as a MediatR
        // notification handler, so notifications that arrive while the container is inactive are
        // dropped here.
        if (!IsActive)
        {
            return;
        }

        // The title is refreshed first, then the root screen is re-chosen against the new
        // availability.
        await ChangeThreatProtectionTitleText();
        await ActivateMainView();
    }

    private async Task ActivateMainView()
    {
        // Null-conditional because the HistoryManager setter accepts null. History is cleared
        // before the root screen is swapped.
        _historyManager?.Clear();

        ActiveCrumb = await _threatProtectionAvailabilityCheck.IsDeprecated()
            ? _deprecatedScreen
            : _startScreen;
    }

    private void OnActiveCrumbChanged()
    {
        if (ActiveCrumb is not null)
        {
            ActivateItemAsync(ActiveCrumb).SafeIgnore();
        }
    }

    private async Task ChangeThreatProtectionTitleText()
    {
        ThreatProtectionTitle = await GetThreatProtectionTitleText();
    }

    private async Task<TranslationKeys> GetThreatProtectionTitleText()
    {
        var hasValidSubscription = await _threatProtectionAvailabilityCheck.HasValidSubscription();
        // true gives the full title key, false the lite key.
        return
            hasValidSubscription
                ? TranslationKeys.ThreatProtectionTitle
                : TranslationKeys.ThreatProtectionLiteTitle;
    }

    private async Task<IBreadcrumb> GetBreadcrumbToActivate(string navigationTarget)
    {
        // Deprecation overrides any requested target. ConfigureAwait(false) only affects the rest
        // of this method, which compares strings, and the caller's own await resumes on its
        // context.
        if (await _threatProtectionAvailabilityCheck.IsDeprecated().ConfigureAwait(false))
        {
            return _deprecatedScreen;
        }

        if (navigationTarget == ConstResources.AntiMalwareUriToken)
        {
            return _startScreen.AntiMalwareScreen;
        }

        if (navigationTarget == ConstResources.AdvancedBrowsingProtectionUriToken)
        {
            return _startScreen.AdvancedBrowsingProtectionScreen;
        }

        if (navigationTarget == ConstResources.AdAndTrackerBlockerUriToken)
        {
            return _startScreen.AdAndTrackerBlockerScreen;
        }

        // A missing or unknown target yields the start screen.
        return _startScreen;
    }
}
