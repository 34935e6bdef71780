namespace BrareVan.BrazeWrapper.Sdk.Internal;

using System;
using System.Threading;
using System.Threading.Tasks;
using ContentCards;
using Configuration;
using Configuration.Internal;
using Extensions;
using Microsoft.Extensions.Logging;
using Models;
using BrareVan.BrazeWrapper.Models.Types;
using Push;
using Events;

internal class BrazeSdkService : IBrazeSdkService
{
    private readonly IBrazeSdkConfigurationProvider _configurationProvider;
    private readonly IBrazeConfigurationProvider _hostConfigurationProvider;
    private readonly IPushListener _pushListener;
    private readonly IBrazePushNotificationService _pushNotificationService;
    private readonly IBrazeContentCardService _contentCardService;
    private readonly SessionTracker _sessionTracker;
    private readonly SessionEventReporter _sessionEventReporter;
    private readonly SessionRestarter _sessionRestarter;
    private readonly ContentCardRefresher _contentCardRefresher;
    private readonly IEventDispatcher _eventDispatcher;
    private readonly ILogger<BrazeSdkService> _logger;

    // True while _pushListener is running, so this service knows when it actually needs the paired Stop.
    private bool _pushListenerStarted;

    public BrazeSdkService(
        IBrazeSdkConfigurationProvider configurationProvider,
        IBrazeConfigurationProvider hostConfigurationProvider,
        IBrazeEventService events,
        IPushListener pushListener,
        IBrazePushNotificationService pushNotificationService,
        IBrazeContentCardService contentCardService,
        SessionTracker sessionTracker,
        SessionEventReporter sessionEventReporter,
        SessionRestarter sessionRestarter,
        ContentCardRefresher contentCardRefresher,
        IEventDispatcher eventDispatcher,
        ILogger<BrazeSdkService> logger)
    {
        _configurationProvider = configurationProvider;
        _hostConfigurationProvider = hostConfigurationProvider;
        _pushListener = pushListener;
        _pushNotificationService = pushNotificationService;
        _contentCardService = contentCardService;
        _sessionTracker = sessionTracker;
        _sessionEventReporter = sessionEventReporter;
        _sessionRestarter = sessionRestarter;
        _contentCardRefresher = contentCardRefresher;
        _eventDispatcher = eventDispatcher;
        _logger = logger;

        Events = events;
    }

    public IBrazeEventService Events { get; }

    public Task InitializeSession(string apiKey, Uri sdkBaseUri, string externalUserId, CancellationToken ct) =>
        InternalInitializeSession(apiKey, sdkBaseUri, externalUserId, null, ct);

    public Task InitializeSession(
        string apiKey,
        Uri sdkBaseUri,
        string externalUserId,
        UserAttributes userAttributes,
        CancellationToken ct) =>
        InternalInitializeSession(apiKey, sdkBaseUri, externalUserId, userAttributes, ct);

    public async Task TerminateSession(CancellationToken ct)
    {
        if (!_sessionTracker.HasSession)
        {
            _logger.LogDebug("No active session; calling off session termination.");
            return;
        }

        _logger.LogDebug("Session termination signal received, gathering up the toys.");

        // Cancel scheduled rounds up front so they can't keep firing after the session is over.
        _sessionRestarter.CancelRestarts();
        _contentCardRefresher.CancelRefreshes();

        try
        {
            await StopPushListenerIfStarted(ct).ConfigureAwait(false);

            await _sessionEventReporter.SendEnd(ct).ConfigureAwait(false);
        }
        finally
        {
            // End the session whether or not the stop / end report succeeded.
            _sessionTracker.EndSession();
        }
    }

    public async Task ApplicationInitialized(CancellationToken ct)
    {
        // Requires a session started by InitializeSession.
        _sessionTracker.ThrowIfNoSession();

        _logger.LogDebug("Application initialization completion signal received, starting up Braze sub-services.");

        // Arm the app-open restart rounds.
        _sessionRestarter.ScheduleRestarts();

        // Arm the content card refresh loop, independent of the app-open restart rounds above.
        _contentCardRefresher.ScheduleRefreshes();

        // All three run at once; PropagateExceptions surfaces their failures to the caller.
        await Task.WhenAll(
                           ResumePushListenerIfSubscribed(ct),
                           _contentCardService.RefreshCards(ct),
                           _eventDispatcher.DispatchTrigger(TriggerConditionType.AppStart, ct))
                  .PropagateExceptions()
                  .ConfigureAwait(false);
    }

    public async Task SubscribeToPushNotifications(CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        // A second StartAsync on a running listener is avoided by this flag.
        if (_pushListenerStarted)
        {
            _logger.LogDebug("Push listener already running; SubscribeToPushNotifications is a no-op.");
            return;
        }

        _logger.LogDebug("Subscribing to Braze push notifications.");

        await _pushListener.StartAsync(ct).ConfigureAwait(false);
        _pushListenerStarted = true;
    }

    public async Task UnsubscribeFromPushNotifications(CancellationToken ct)
    {
        _sessionTracker.ThrowIfNoSession();

        _logger.LogDebug("Unsubscribing to Braze push notifications.");

        // The service unsubscribe comes first; if it throws, the listener keeps running and its
        // state stays saved.
        await _pushNotificationService.UnsubscribeFromPushNotifications(ct).ConfigureAwait(false);
        await StopPushListenerIfStarted(ct).ConfigureAwait(false);

        // Drop the saved listener state so the next init doesn't resume the listener.
        await _hostConfigurationProvider.ClearPushListenerState(ct).ConfigureAwait(false);
    }

    public void ForceRefreshContentCards()
    {
        _sessionTracker.ThrowIfNoSession();

        // Fire and forget without a cancellation token, so an app backgrounding mid-request can't cancel it,
        // then reschedule the periodic loop.
        _contentCardService.RefreshCards(CancellationToken.None).SafeIgnore(_logger);
        // Restarting the timer means the next periodic refresh counts from this forced one.
        _contentCardRefresher.ScheduleRefreshes();
    }

    private async Task InternalInitializeSession(
        string apiKey,
        Uri sdkBaseUri,
        string externalUserId,
        UserAttributes? userAttributes,
        CancellationToken ct)
    {
        apiKey.ThrowIfMissingId(nameof(apiKey));
        externalUserId.ThrowIfMissingId(nameof(externalUserId));

        // Re-init fully resets the previous session first; TerminateSession is what clears _sessionTracker.HasSession.
        try
        {
            // Terminating an absent session returns early, so first-time init is unaffected.
            await TerminateSession(ct).ConfigureAwait(false);

            _logger.LogDebug("Initializing new braze session.");

            // The session id must exist before Initialize, which stores it in the configuration.
            var sessionId = _sessionTracker.StartSession().SessionId;
            await _configurationProvider.Initialize(apiKey, sdkBaseUri, externalUserId, sessionId, ct).ConfigureAwait(false);
            await _sessionEventReporter.SendStart(userAttributes, ct).ConfigureAwait(false);

            // The app-open rounds are armed from ApplicationInitialized, not here.
        }
        catch
        {
            // Any failure in config or start reporting leaves no half-started session behind.
            _sessionTracker.EndSession();
            throw;
        }
    }

    /// <summary>
    /// Stops the push listener only when we're the ones that started it this session; see <see cref="_pushListenerStarted" />.
    /// </summary>
    private async Task StopPushListenerIfStarted(CancellationToken ct)
    {
        if (!_pushListenerStarted)
        {
            return;
        }

        await _pushListener.StopAsync(ct).ConfigureAwait(false);
        _pushListenerStarted = false;
    }

    /// <summary>
    /// Resumes the push listener, but only if the host actually has saved listener state to resume from,
    /// so a consumer that never subscribed never gets a listener running.
    /// </summary>
    private async Task ResumePushListenerIfSubscribed(CancellationToken ct)
    {
        if (_pushListenerStarted)
        {
            return;
        }

        // Null state means no subscription to resume, either because the user never subscribed,
        // unsubscribed, or the user changed at init.
        var savedState = await _hostConfigurationProvider.GetPushListenerState(ct).ConfigureAwait(false);
        if (savedState is null)
        {
            return;
        }

        await _pushListener.StartAsync(ct).ConfigureAwait(false);
        _pushListenerStarted = true;
    }
}
