/*
 * Keeps at most one pending completion per Guid. Wait registers a completion source and awaits it,
 * Release completes and removes it, and Dispose cancels every one still pending. A second Wait on
 * the same id cancels the earlier waiter before taking its place, and a cancelled token ends the
 * caller's wait with cancellation.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace BrareVan.LorbeRel.Shell.Startup;

internal class HandlerCompletionWaiter(ILogger<HandlerCompletionWaiter> logger) : IHandlerCompletionWaiter, IDisposable
{
    private readonly ILogger<HandlerCompletionWaiter> _logger = logger;
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource> _waiters = new();

    public async Task Wait(Guid id, CancellationToken ct)
    {
        var tcs = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

        // A newer wait for the same id replaces the older one, whose awaiter ends with
        // cancellation.
        if (_waiters.TryRemove(id, out var existing))
        {
            existing.TrySetCanceled(ct);
        }

        // If another Wait added this id between the removal and the add, retrying removes and
        // cancels that one in turn.
        if (!_waiters.TryAdd(id, tcs))
        {
            await Wait(id, ct).ConfigureAwait(false);
            return;
        }

        _logger.LogDebug("Waiting on {Id}", id);

        await using var _ = ct.Register(() =>
        {
            _logger.LogDebug("Cancelling");
            tcs.TrySetCanceled();
        });

        await tcs.Task.ConfigureAwait(false);
        _logger.LogDebug("Completed");
    }
    public void Release(Guid id)
    {
        if (!_waiters.TryRemove(id, out var tcs))
        {
            _logger.LogWarning("Release called for {Id} with no active waiter", id);
            return;
        }

        tcs.TrySetResult();
        _logger.LogDebug("Released {Id}", id);
    }

    public void Dispose()
    {
        foreach (var key in _waiters.Keys.ToArray())
        {
            if (_waiters.TryRemove(key, out var tcs))
            {
                tcs.TrySetCanceled();
            }
        }
    }
}
