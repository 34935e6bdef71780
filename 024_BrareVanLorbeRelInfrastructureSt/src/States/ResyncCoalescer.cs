using BrareVan.LorbeRel.Infrastructure.States.Entities;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;
using System.Collections.Concurrent;

namespace BrareVan.LorbeRel.Infrastructure.States.States;

/// <summary>
/// Targeted resync broker. When a peer detects a checksum mismatch it sends
/// a resync request. Requests are coalesced per peer pid over a quiet window;
/// one request produces one snapshot, a request that lands during the quiet
/// window triggers (at most) one catch-up snapshot.
/// </summary>
internal sealed class ResyncCoalescer : IResyncCoalescer, IDisposable
{
    /// <summary>
    /// Length of the quiet window. While it is open a repeat request is
    /// coalesced instead of being treated as a fresh one.
    /// </summary>
    internal static readonly TimeSpan DefaultQuietWindow = TimeSpan.FromSeconds(1);

    private readonly IStateValuesHolder _stateValuesHolder;
    private readonly IStateRegistryPipesFrontEnd _pipesFrontEnd;
    private readonly ILogger<ResyncCoalescer> _logger;
    private readonly TimeProvider _timeProvider;
    private readonly TimeSpan _quietWindow;
    private readonly ConcurrentDictionary<int, PeerWindow> _peerWindows = new();
    private readonly SemaphoreSlim _windowsGuard = new(1, 1);
    private volatile bool _disposed;

    private sealed class PeerWindow
    {
        public PeerWindow(ITimer timer)
        {
            Timer = timer;
        }

        public ITimer Timer { get; }

        /// <summary>
        /// A resync request arrived during the quiet window, a snapshot must
        /// follow when the window closes.
        /// </summary>
        public bool ResyncPending;

        /// <summary>
        /// Checksum the peer reported with its most recent resync request.
        /// </summary>
        public int LastReceivedChecksum;
    }

    public ResyncCoalescer(
        IStateValuesHolder stateValuesHolder,
        IStateRegistryPipesFrontEnd pipesFrontEnd,
        ILogger<ResyncCoalescer> logger,
        TimeProvider timeProvider,
        TimeSpan? quietWindow = null)
    {
        _stateValuesHolder = stateValuesHolder;
        _pipesFrontEnd = pipesFrontEnd;
        _logger = logger;
        _timeProvider = timeProvider;
        _quietWindow = quietWindow ?? DefaultQuietWindow;
    }

    /// <summary>
    /// Answer a resync request from peer <paramref name="peerPid"/>. A request
    /// arriving while the previous snapshot's quiet window is open is coalesced
    /// instead of triggering another snapshot.
    /// </summary>
    public async Task RequestResync(int peerPid, int receivedChecksum)
    {
        // Cheap early exit before waiting on the guard; rechecked under the guard because Dispose
        // can run meanwhile.
        if (_disposed)
        {
            return;
        }

        var sendNow = false;

        await _windowsGuard.WaitAsync().ConfigureAwait(false);
        try
        {
            if (_disposed)
            {
                return;
            }

            // An existing entry means a quiet window is open for this peer, so the request only
            // marks that a catch-up may be needed.
            if (_peerWindows.TryGetValue(peerPid, out var peerWindow))
            {
                // Coalesce: one snapshot per quiet window.
                peerWindow.ResyncPending = true;
                peerWindow.LastReceivedChecksum = receivedChecksum;
                return;
            }

            // One-shot timer, since the period is infinite. It is rearmed explicitly in
            // OnQuietWindowEndAsync when a catch-up is served.
            _peerWindows[peerPid] = new PeerWindow(_timeProvider.CreateTimer(
                _ =>
                {
                    OnQuietWindowEnd(peerPid);
                },
                state: null,
                _quietWindow,
                Timeout.InfiniteTimeSpan))
            {
                LastReceivedChecksum = receivedChecksum
            };

            // The snapshot is sent outside the guard so that publishing never holds up other
            // peers' requests or timer callbacks.
            sendNow = true;
        }
        finally
        {
            _windowsGuard.Release();
        }

        // Dispose does not take the guard, so it can clear the map between the release above and
        // this check, or just after a window was inserted.
        if (_disposed)
        {
            // Dispose() ran while this request was in progress. Roll back the
            // window this call may have opened and bail out instead of sending
            // through a disposed pipes front-end.
            if (_peerWindows.TryRemove(peerPid, out var abandoned))
            {
                abandoned.Timer.Dispose();
            }

            return;
        }

        if (sendNow)
        {
            SendSnapshot();
        }
        else
        {
            _logger.LogDebug("Resync request for peer {peerPid} coalesced into the open quiet window.", peerPid);
        }
    }

    private void OnQuietWindowEnd(int peerPid)
    {
        // Timer callbacks are synchronous; the async work runs detached, with failures logged by
        // SafeIgnore instead of escaping on a timer thread.
        OnQuietWindowEndAsync(peerPid).SafeIgnore(_logger);
    }

    private async Task OnQuietWindowEndAsync(int peerPid)
    {
        if (_disposed)
        {
            return;
        }

        var sendAgain = false;

        await _windowsGuard.WaitAsync().ConfigureAwait(false);
        try
        {
            // The entry may already be gone if Dispose cleared the map, or if this is a stale
            // callback from a disposed timer.
            if (_disposed || !_peerWindows.TryGetValue(peerPid, out var peerWindow))
            {
                return;
            }

            // A pending request is served only if the peer's last reported checksum still differs
            // from ours. If it matches, the peer has converged and the window simply closes.
            if (peerWindow.ResyncPending &&
                peerWindow.LastReceivedChecksum != _stateValuesHolder.StatesChecksum)
            {
                // Further requests arrived during the window. Serve one
                // catch-up snapshot and keep coalescing.
                peerWindow.ResyncPending = false;
                sendAgain = true;
                peerWindow.Timer.Change(_quietWindow, Timeout.InfiniteTimeSpan);
            }
            else
            {
                // Window closed, a later request starts a new one.
                peerWindow.Timer.Dispose();
                // The timer is disposed before the entry is removed, and both happen under the
                // guard, so a concurrent request sees either the open window or none.
                _peerWindows.TryRemove(peerPid, out _);
            }
        }
        finally
        {
            _windowsGuard.Release();
        }

        // Not gated by _disposed again; the front-end swallows publish failures.
        if (sendAgain)
        {
            SendSnapshot();
        }
    }

    private void SendSnapshot()
    {
        // The snapshot goes to every listener, not only the requesting peer; peerPid only keys the
        // coalescing.
        var syncEvent = _stateValuesHolder.Sync;
        _logger.LogDebug("Sending state snapshot (Hash: {checksum:X})", syncEvent.Checksum);
        _pipesFrontEnd.ResetValues(syncEvent);
    }

    public void Dispose()
    {
        // Set before the timers are disposed so in-flight requests and callbacks see it and stop.
        _disposed = true;

        foreach (var peerWindow in _peerWindows.Values)
        {
            peerWindow.Timer.Dispose();
        }

        _peerWindows.Clear();
    }
}
