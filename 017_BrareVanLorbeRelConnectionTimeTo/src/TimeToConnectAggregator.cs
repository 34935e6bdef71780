/*
 * Listens for attempt-start and checkpoint notifications and keeps an in-memory attempt per
 * connection id. A start notification creates or replaces that attempt, then trims the set to
 * capacity. A checkpoint notification appends to an existing attempt, and a Secured checkpoint
 * removes the attempt and passes it to the age check and sender. An async lock guards the
 * dictionary, while logging and sending run after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Connection.TimeToConnect.Analytics;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Notifications;
using BrareVan.LorbeRel.Connection.TimeToConnect.Model;

namespace BrareVan.LorbeRel.Connection.TimeToConnect;

// Collects checkpoints for a connection and sends one analytics record once it secures.
// Secured attempts older than the maximum age are discarded, and the oldest attempt is removed
// when the max allowed number of unfinished attempts is exceeded.
internal sealed class TimeToConnectAggregator : IAsyncDisposable
{
    /// <summary>
    /// With three attempts tracked, a fourth start evicts one of the four.
    /// </summary>
    private const int MaxTrackedAttempts = 3;

    /// <summary>
    /// Measured from the attempt's intent time to the clock reading when it secures, not to the
    /// last checkpoint.
    /// </summary>
    private static readonly TimeSpan MaxAttemptAge = TimeSpan.FromMinutes(10);

    private readonly IEventTarget _events;
    private readonly ITimeToConnectAnalyticsSender _sender;
    private readonly ILogger<TimeToConnectAggregator> _logger;

    /// <summary>
    /// Keyed by ConnectionId. A second start for the same id replaces the earlier attempt and its
    /// checkpoints, without evicting anything.
    /// </summary>
    private readonly Dictionary<Guid, TimeToConnectAttempt> _attempts = [];
    /// <summary>
    /// Serializes access to _attempts across both handlers and DisposeAsync.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();

    public TimeToConnectAggregator(
        IEventTarget events,
        ITimeToConnectAnalyticsSender sender,
        ILogger<TimeToConnectAggregator> logger)
    {
        _events = events;
        _sender = sender;
        _logger = logger;

        // Subscribing in the constructor means the handlers are live as soon as the singleton is
        // resolved.
        _events.Subscribe<TimeToConnectAttemptStarted>(HandleAttemptStarted);
        _events.Subscribe<TimeToConnectCheckpointReached>(HandleCheckpointReached);
    }

    private async Task HandleAttemptStarted(TimeToConnectAttemptStarted notification, CancellationToken ct)
    {
        Guid? evictedConnectionId;
        using (await _asyncLock.LockAsync().ConfigureAwait(false))
        {
            _attempts[notification.ConnectionId] = new TimeToConnectAttempt(
                notification.ConnectionId,
                notification.ConnectionFlowId,
                notification.Protocol,
                notification.IntentOrigin,
                notification.Timestamp);
            // Eviction runs after the insert, so the new attempt is itself evicted when its intent
            // time is older than all three tracked ones.
            evictedConnectionId = EvictOldestBeyondCapacity();
        }

        // Logged after the lock is released, to keep the locked section short.
        if (evictedConnectionId is not null)
        {
            _logger.LogDebug("Evicted unfinished time-to-connect attempt {connectionId}", evictedConnectionId);
        }
    }

    private async Task HandleCheckpointReached(TimeToConnectCheckpointReached notification, CancellationToken ct)
    {
        TimeToConnectAttempt? completed = null;
        using (await _asyncLock.LockAsync().ConfigureAwait(false))
        {
            // Checkpoints for ids never started, already evicted or already secured are dropped
            // silently.
            if (!_attempts.TryGetValue(notification.ConnectionId, out var attempt))
            {
                return;
            }

            // Add filters out Unknown and any second Intent, but Secured is always appended.
            attempt.Add(notification.Checkpoint, notification.Timestamp);

            if (notification.Checkpoint == TimeToConnectCheckpoint.Secured)
            {
                // Removing the attempt here makes the send happen once; later checkpoints for this
                // connection hit the early return above.
                _attempts.Remove(notification.ConnectionId);
                completed = attempt;
            }
        }

        if (completed is not null)
        {
            TrySend(completed);
        }
    }

    // evict the attempt whose intent is the oldest when the capacity is exceeded.
    private Guid? EvictOldestBeyondCapacity()
    {
        // Example: with four entries after an insert, the one with the earliest IntentTime is
        // removed and its id is returned for logging.
        if (_attempts.Count <= MaxTrackedAttempts)
        {
            return null;
        }

        var oldest = _attempts.MinBy(entry => entry.Value.IntentTime);
        _attempts.Remove(oldest.Key);
        return oldest.Key;
    }

    private void TrySend(TimeToConnectAttempt attempt)
    {
        // Example: an intent 12 minutes before securing gives age 12 min, which is greater than 10
        // min, so the record is discarded.
        var age = DateTimeOffset.UtcNow - attempt.IntentTime;
        if (age > MaxAttemptAge)
        {
            _logger.LogWarning(
                "Discarding time-to-connect attempt {connectionId}: age {age} exceeds {maxAge}",
                attempt.ConnectionId,
                age,
                MaxAttemptAge);
            return;
        }

        _sender.Send(attempt);
    }

    public async ValueTask DisposeAsync()
    {
        // Unsubscribing first stops new notifications from arriving before the tracked attempts
        // are cleared.
        _events.Unsubscribe<TimeToConnectAttemptStarted>(HandleAttemptStarted);
        _events.Unsubscribe<TimeToConnectCheckpointReached>(HandleCheckpointReached);

        using (await _asyncLock.LockAsync().ConfigureAwait(false))
        {
            _attempts.Clear();
        }
    }
}
