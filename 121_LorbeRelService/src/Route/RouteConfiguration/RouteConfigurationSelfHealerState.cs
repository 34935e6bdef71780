/*
 * Holds the state for healing routes for one VPN protocol: two flags that gate the work, a
 * one-slot lock whose queued waiters can be cancelled together, and route history lists kept for
 * analytics. Callers take the lock with WaitLockAsync and give it back with SafeReleaseLock.
 * StopFutureAndPendingSelfHealing turns both flags off and cancels every wait already queued, and
 * Resume turns them back on. SendAndClearAnalytics copies the histories into the analytics
 * dictionary, sends it, and then empties the lists.
 */
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Shared;
using LorbeRel.Shared.Extensions;
using Vanara.PInvoke;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal sealed class RouteConfigurationSelfHealerState : IDisposable
{
    public bool IsSelfHealingAllowed { get; private set; }

    public bool IsListening { get; private set; }

    public VpnProtocol ProtocolToHeal { get; }

    public Dictionary<string, object> DeveloperAnalytics { get; }

    public List<Ip4RouteEntry> AddedRoutesHistory { get; }

    public List<Ip4RouteEntry> FailedAddedRoutesHistory { get; }

    public List<string> FailedAddedRoutesReasonsHistory { get; }

    /// <summary>
    /// Every lock wait uses this token. It is replaced rather than reset, so cancelling it only
    /// ends the waits queued before the stop.
    /// </summary>
    private CancellationTokenSource _waitingQueueCancellationTokenSource;

    /// <summary>
    /// Starts at a count of one with a maximum of one, so only one caller holds the lock at a time.
    /// </summary>
    private readonly SemaphoreSlim _lock;

    public RouteConfigurationSelfHealerState(VpnProtocol protocol)
    {
        _waitingQueueCancellationTokenSource = new CancellationTokenSource();
        _lock = new SemaphoreSlim(1, 1);
        IsSelfHealingAllowed = true;
        IsListening = true;
        ProtocolToHeal = protocol;

        DeveloperAnalytics = [];
        AddedRoutesHistory = [];
        FailedAddedRoutesHistory = [];
        FailedAddedRoutesReasonsHistory = [];
    }

    public Task<bool> WaitLockAsync(TimeSpan timeout, bool ignoreIsListeningOn = false)
    {
        // Unless ignoreIsListeningOn is set, asking for the lock while not listening throws
        // instead of queuing.
        if (!IsListening && !ignoreIsListeningOn)
        {
            //This exception is a good indication that something is wrong - we should not attempt to take action if IsListening flag is off
            throw new InvalidOperationException("Listening is not available right now. ");
        }

        // The task gives false when the timeout passes. It throws OperationCanceledException if
        // the stop cancels the token during the wait.
        return _lock.WaitAsync(timeout, _waitingQueueCancellationTokenSource.Token);
    }

    public void SafeReleaseLock()
    {
        // ObjectDisposedException after Dispose is swallowed, so releasing during teardown is a
        // no-op.
        try
        {
            // A count above zero means nobody holds the lock, and releasing would push the count
            // past its maximum of one and throw SemaphoreFullException.
            if (_lock.CurrentCount > 0)
            {
                return;
            }

            _lock.Release();
        }
        catch (ObjectDisposedException)
        {
        }
    }

    public void StopFutureAndPendingSelfHealing()
    {
        IsListening = false;
        IsSelfHealingAllowed = false;

        // The fresh source goes in before the old one is cancelled, so waits that start after this
        // call get a live token.
        var oldCancellationTokenSource = Interlocked.Exchange(ref _waitingQueueCancellationTokenSource, new CancellationTokenSource());
        oldCancellationTokenSource.TryCancel(); //releases all that are waiting in the lock queue
        oldCancellationTokenSource.Dispose();
    }

    public void Resume()
    {
        IsListening = true;
        IsSelfHealingAllowed = true;
    }

    public void SendAndClearAnalytics(IDeveloperAnalytics developerAnalytics)
    {
        // The lists are copied first because they are cleared once the event is sent.
        var addedRoutes = AddedRoutesHistory.ToArray();
        var failedAddedRoutes = FailedAddedRoutesHistory.ToArray();
        var failedAddedRoutesReasons = FailedAddedRoutesReasonsHistory.ToArray();

        // TryAdd keeps any value already stored under a key.
        DeveloperAnalytics.TryAdd("CurrentProtocol", ProtocolToHeal);

        if (addedRoutes.Length > 0)
        {
            DeveloperAnalytics.TryAdd("SelfHealedRoutes", Array.ConvertAll(addedRoutes, route => route.TargetToString()));
        }
        if (failedAddedRoutes.Length > 0)
        {
            DeveloperAnalytics.TryAdd("FailedSelfHealingRoutes", Array.ConvertAll(failedAddedRoutes, route => route.TargetToString()));
        }
        if (failedAddedRoutesReasons.Length > 0)
        {
            DeveloperAnalytics.TryAdd("FailedAddedRoutesReasons", failedAddedRoutesReasons);
        }

        developerAnalytics.SendDeveloperAnalyticsEvent(DeveloperAnalytics, null);

        AddedRoutesHistory.Clear();
        FailedAddedRoutesHistory.Clear();
        FailedAddedRoutesReasonsHistory.Clear();
    }

    public void Dispose()
    {
        _waitingQueueCancellationTokenSource.Dispose();
        _lock.Dispose();
    }
}
