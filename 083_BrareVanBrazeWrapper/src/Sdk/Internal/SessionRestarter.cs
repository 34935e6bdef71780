using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;
using BrareVan.BrazeWrapper.Sdk.Internal.Events;

namespace BrareVan.BrazeWrapper.Sdk.Internal;

/// <summary>
/// Recycles the Braze session on a timer, while one is open.
/// </summary>
/// <remarks>
/// <para>
/// The current session is ended and then a new one is opened. The host's session timeout is
/// read again for every cycle.
/// </para>
/// <para>
/// The timer itself is <see cref="RecurringWorkTimer"/>; what varies here between runs is
/// whether there is a session to end at all.
/// </para>
/// </remarks>
internal class SessionRestarter : IDisposable
{
    private readonly SessionTracker _sessionTracker;
    private readonly IBrazeSdkConfigurationProvider _configurationProvider;
    private readonly IBrazeConfigurationProvider _hostConfigurationProvider;
    private readonly SessionEventReporter _sessionEventReporter;
    private readonly IEventDispatcher _eventDispatcher;
    private readonly ILogger<SessionRestarter> _logger;

    private readonly RecurringWorkTimer _restartTimer;

    /// <summary>
    /// Initializes a new instance of the <see cref="SessionRestarter"/> class.
    /// </summary>
    /// <param name="sessionTracker">The record of whether a session is open.</param>
    /// <param name="configurationProvider">The wrapper's own configuration; changing the session id is done through it.</param>
    /// <param name="hostConfigurationProvider">The host's settings, for the session timeout.</param>
    /// <param name="sessionEventReporter">Sends the session start and end events.</param>
    /// <param name="eventDispatcher">The dispatcher that session-start triggers are sent on.</param>
    /// <param name="timeProvider">The clock and timer source the restart timer is measured against.</param>
    /// <param name="logger">The logger to use.</param>
    public SessionRestarter(
        SessionTracker sessionTracker,
        IBrazeSdkConfigurationProvider configurationProvider,
        IBrazeConfigurationProvider hostConfigurationProvider,
        SessionEventReporter sessionEventReporter,
        IEventDispatcher eventDispatcher,
        TimeProvider timeProvider,
        ILogger<SessionRestarter> logger)
    {
        _sessionTracker = sessionTracker;
        _configurationProvider = configurationProvider;
        _hostConfigurationProvider = hostConfigurationProvider;
        _sessionEventReporter = sessionEventReporter;
        _eventDispatcher = eventDispatcher;
        _logger = logger;

        _restartTimer = new RecurringWorkTimer(
            timeProvider,
            NextRestartDelay,
            ReplaceSession,
            logger);
    }

    /// <summary>
    /// Starts, or re-arms, the restart cycles for the next run.
    /// </summary>
    public void ScheduleRestarts() => _restartTimer.Start();

    /// <summary>
    /// Stops the restart cycles that have not started yet.
    /// </summary>
    /// <remarks>
    /// A run already under way is cancelled by <see cref="RecurringWorkTimer.Stop"/>.
    /// </remarks>
    public void CancelRestarts() => _restartTimer.Stop();

    private async Task ReplaceSession(CancellationToken ct)
    {
        try
        {
            // Read the running session once: end it and open the next with no further question
            // about whether there is one. If the session changes between here and the swap,
            // the swap notices and no new session is opened.
            var previous = _sessionTracker.Current;
            if (previous is null)
            {
                _logger.LogDebug("No active session; calling off the session restart");
                return;
            }

            _logger.LogDebug("Recycling Braze session on timer.");

            // End is sent before the swap so its duration is taken from the session being ended.
            // If this throws, the session is left as it was and no new one is opened.
            await _sessionEventReporter.SendEnd(ct).ConfigureAwait(false);

            if (!await TryOpenNewSession(previous, ct).ConfigureAwait(false))
            {
                return;
            }

            _logger.LogDebug("Dispatching Braze session start triggers.");
            // Dispatched only after the new session opened with Braze, so AppStart triggers run
            // against the triggers that SendStart just loaded.
            await _eventDispatcher.DispatchTrigger(TriggerConditionType.AppStart, ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            _logger.LogDebug("Braze session restart cancelled part-way through");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Braze session restart failed");
        }
        finally
        {
            // A cancelled run leaves RecurringWorkTimer without re-arming, so this is the last log
            // line of the cycle.
            if (ct.IsCancellationRequested)
            {
                _logger.LogDebug("Restarting was stopped while one was under way, so no further restart is queued");
            }
        }
    }

    /// <summary>
    /// Swaps the new session id in so events from then on carry it.
    /// </summary>
    /// <returns>
    /// Whether the new session is the one running. <see langword="false"/> when the session
    /// changed before the swap and no new one was started; no triggers are then dispatched.
    /// </returns>
    private async Task<bool> TryOpenNewSession(RunningSession previous, CancellationToken ct)
    {
        if (!_sessionTracker.TryStartSession(previous, out var newSession))
        {
            _logger.LogDebug("Session changed while the restart was under way; not opening a new one");
            return false;
        }

        // The id first, so the session start and everything after from the new session carry it
        _configurationProvider.UpdateSessionId(newSession.SessionId);

        try
        {
            await _sessionEventReporter.SendStart(null, ct).ConfigureAwait(false);
        }
        catch
        {
            // The new session never opened with Braze, so put the old one back rather than
            // carrying on with an id that has no session behind it. Only if it is still the
            // one running: a new session opening while this was failing is not to be
            // overwritten.
            if (_sessionTracker.TryRestoreSession(previous, newSession))
            {
                _configurationProvider.UpdateSessionId(previous.SessionId);
            }
            else
            {
                _logger.LogDebug("Session moved on while the new one was opening; leaving it be instead of restoring the previous session");
            }

            // Rethrown so ReplaceSession logs the failure; the restart is not retried until the
            // next cycle.
            throw;
        }

        return true;
    }

    // Checked on every cycle: there is no restart without a positive timeout and an open
    // session.
    private TimeSpan? NextRestartDelay()
    {
        TimeSpan sessionTimeout = _hostConfigurationProvider.SessionTimeout;
        // Zero or negative disables restarts altogether; the warning is logged each time the timer
        // is armed.
        if (sessionTimeout <= TimeSpan.Zero)
        {
            _logger.LogWarning(
                "Host asked for a session timeout of {SessionTimeout}, so the session will not be restarted",
                sessionTimeout);
            return null;
        }

        if (!_sessionTracker.HasSession)
        {
            _logger.LogDebug("No active session, so no further session restart is queued");
            return null;
        }

        return sessionTimeout;
    }

    /// <summary>
    /// Cancels any restart that is in progress and not yet executed.
    /// Resources associated with the timer will be released.
    /// </summary>
    /// <remarks>
    /// A replace run in progress is cancelled and not waited for.
    /// </remarks>
    public void Dispose() => _restartTimer.Dispose();
}
