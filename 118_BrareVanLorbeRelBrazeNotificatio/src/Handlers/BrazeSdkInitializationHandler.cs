/*
 * Keeps the Braze session in line with the feature switch, sign-in state, advertising consent and
 * onboarding progress. Consent changes are subscribed to before the root view shows. A user
 * change, a completed onboarding or a consent change each run one reconcile routine. That routine
 * either initializes Braze for the user's UUID or unsubscribes and terminates it. Shutdown
 * terminates under a time limit, and disposal drops the consent subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.LeapOnboarding;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.BrazeNotifications.Handlers;

internal class BrazeSdkInitializationHandler
    : IBeforeDisplayRootView,
        IOnUserChange,
        IEventHandler<LeapOnboardingCompleted>,
        IBeforeShutdown,
        IDisposable
{
    /// <summary>
    /// Caps how long shutdown waits for termination; it is linked with the caller's token, so
    /// whichever fires first cancels.
    /// </summary>
    private static readonly TimeSpan _terminateTimeout = TimeSpan.FromSeconds(10);
    private readonly IBrazeService _brazeService;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IDataConsentService _dataConsentService;
    private readonly ICurrentUser _currentUser;
    private readonly IEventTarget _events;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<BrazeSdkInitializationHandler> _logger;
    /// <summary>
    /// Stays null until the first consent change arrives; after that, the user-change and
    /// onboarding paths use it instead of the consent service's value.
    /// </summary>
    private DataConsent? _lastKnownConsent;

    public BrazeSdkInitializationHandler(
        IBrazeService brazeService,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IDataConsentService dataConsentService,
        ICurrentUser currentUser,
        IEventTarget events,
        IAppSettingsManager appSettingsManager,
        TimeProvider timeProvider,
        ILogger<BrazeSdkInitializationHandler> logger)
    {
        _brazeService = brazeService;
        _featureConfig = featureConfig;
        _dataConsentService = dataConsentService;
        _currentUser = currentUser;
        _events = events;
        _appSettingsManager = appSettingsManager;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    public Task OnBeforeDisplayRootView()
    {
        // Until this runs, consent changes go unobserved and _lastKnownConsent stays null; Dispose
        // removes this same handler.
        _events.Subscribe<ConsentChanged>(OnConsentChanged);
        return Task.CompletedTask;
    }

    public Task Handle(LeapOnboardingCompleted notification, CancellationToken cancellationToken)
    {
        return ReconcileBrazeSession(_currentUser.User, _lastKnownConsent ?? _dataConsentService.Consent, cancellationToken);
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        return ReconcileBrazeSession(user, _lastKnownConsent ?? _dataConsentService.Consent, cancellationToken);
    }

    private Task OnConsentChanged(ConsentChanged consentChanged, CancellationToken ct)
    {
        _lastKnownConsent = consentChanged.Consent;
        // Uses CancellationToken.None, so a reconcile started by a consent change cannot be
        // cancelled through the event's token.
        return ReconcileBrazeSession(_currentUser.User, consentChanged.Consent, CancellationToken.None);
    }

    private async Task ReconcileBrazeSession(User user, DataConsent consent, CancellationToken cancellationToken)
    {
        // The switch is read through CurrentValue on every reconcile, so turning it off at runtime
        // ends the session on the next trigger.
        if (_featureConfig.CurrentValue.BrazeEnabled is false)
        {
            _logger.LogInformation("Braze is not enabled. Terminating any active session.");
            await _brazeService.Terminate(cancellationToken);
            return;
        }

        // Only a user with an active VPN subscription whose settings show onboarding not completed
        // is held back, and no Braze call is made; the LeapOnboardingCompleted event reconciles
        // again later.
        var mustCompleteOnboarding = _currentUser.IsVpnSubscriptionActive() &&
                                     _appSettingsManager.Get().OnboardingCompleted == false;
        if (mustCompleteOnboarding)
        {
            _logger.LogDebug("Subscribed user has not completed onboarding; deferring Braze reconcile.");
            return;
        }

        // Both conditions are required; for example, a logged-in user without advertising consent
        // gets unsubscribed and then terminated.
        if (user.IsLoggedIn() && consent.AllowsAdvertising())
        {
            await _brazeService.Initialize(user.Uuid, cancellationToken);
        }
        else
        {
            _logger.LogInformation("Unsubscribing and terminating Braze (user logged in: {IsLoggedIn}, advertising consent granted: {AdvertisingConsentGranted}).", user.IsLoggedIn(), consent.AllowsAdvertising());
            // Unsubscribe is awaited fully before Terminate runs.
            await _brazeService.Unsubscribe(cancellationToken);
            await _brazeService.Terminate(cancellationToken);
        }
    }

    public async Task OnBeforeShutdown(CancellationToken ct)
    {
        if (_featureConfig.CurrentValue.BrazeEnabled is false)
        {
            return;
        }

        // The linked token fires on shutdown cancellation or after ten seconds measured on the
        // injected TimeProvider clock.
        _logger.LogInformation("Terminating active session on app shutdown.");
        using CancellationTokenSource timeoutCts = new CancellationTokenSource(_terminateTimeout, _timeProvider);
        using CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(ct, timeoutCts.Token);

        await _brazeService.Terminate(cts.Token);
    }

    public void Dispose()
    {
        _events.Unsubscribe<ConsentChanged>(OnConsentChanged);
    }
}
