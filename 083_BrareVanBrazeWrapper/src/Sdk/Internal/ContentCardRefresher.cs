/*
 * Refreshes content cards every ten minutes while a session is active, using a recurring timer.
 * For each cycle the timer asks NextRefreshDelay for the next delay and calls RefreshCards when it
 * fires. ScheduleRefreshes and CancelRefreshes start and stop the timer. Both callbacks check the
 * shared session tracker, so the loop winds down on its own once the session ends.
 */
namespace BrareVan.BrazeWrapper.Sdk.Internal;

using System;
using System.Threading;
using System.Threading.Tasks;
using ContentCards;
using Microsoft.Extensions.Logging;

internal class ContentCardRefresher : IDisposable
{
    private static readonly TimeSpan _refreshInterval = TimeSpan.FromMinutes(10);

    private readonly IBrazeContentCardService _contentCardService;
    private readonly SessionTracker _sessionTracker;
    private readonly ILogger<ContentCardRefresher> _logger;
    private readonly RecurringWorkTimer _refreshTimer;

    public ContentCardRefresher(
        IBrazeContentCardService contentCardService,
        SessionTracker sessionTracker,
        TimeProvider timeProvider,
        ILogger<ContentCardRefresher> logger)
    {
        _contentCardService = contentCardService;
        _sessionTracker = sessionTracker;
        _logger = logger;
        // The timer gets both private methods as callbacks: it owns the firing schedule, and this
        // class decides only whether and when the next firing happens.
        _refreshTimer = new RecurringWorkTimer(timeProvider, NextRefreshDelay, RefreshCards, logger);
    }

    public void ScheduleRefreshes() => _refreshTimer.Start();

    public void CancelRefreshes() => _refreshTimer.Stop();

    private Task RefreshCards(CancellationToken ct)
    {
        // A firing that lands after the session has ended returns a completed task instead of
        // calling the card service.
        if (!_sessionTracker.HasSession)
        {
            _logger.LogDebug("No active session; calling off the content card refresh");
            return Task.CompletedTask;
        }

        return _contentCardService.RefreshCards(ct);
    }

    private TimeSpan? NextRefreshDelay()
    {
        // The session could end between the last firing and doing this, in which case we'd want the refreshes
        // to end as well.
        if (!_sessionTracker.HasSession)
        {
            _logger.LogDebug("No active session, so no further content card refresh is queued");
            return null;
        }

        return _refreshInterval;
    }

    public void Dispose() => _refreshTimer.Dispose();
}
