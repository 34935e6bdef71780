/*
 * Keeps an in-memory table of transfer sessions keyed by Guid, shared by every method here. Start
 * empties the table and rebuilds it from all transfers the manager service returns. Requested and
 * queued events add new sessions, and most other events change an existing session in place
 * through Session.Apply. Events for ids not in the table are ignored, except that requested and
 * queued events create an entry. Removal drops a session only once its root has no children left.
 */
#nullable enable
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.DalroFen.Core;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.DalroFen.DalroFenWrap;
using BrareVan.DalroFen.Utilities;
using uniffi.dalrofen;

namespace BrareVan.DalroFen.Services;

internal class TransferRepository : ITransferRepository
{
    private readonly IDalroFenManagerService _dalroFen;
    /// <summary>
    /// Sessions are changed in place, so a Session returned by Find or GetAll shows later event
    /// updates without being fetched again.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, Session> _sessions = new();

    public TransferRepository(IDalroFenManagerService dalroFen)
    {
        _dalroFen = dalroFen;
    }

    public async Task Start()
    {
        // Clearing first stops a repeated Start from keeping stale sessions, which TryAdd below
        // would otherwise leave in place.
        _sessions.Clear();
        // DateTime.MinValue as the lower bound asks for transfers since the earliest possible
        // time, so every transfer the service returns is loaded.
        var transfers = await _dalroFen.GetTransfersSinceAsync(DateTime.MinValue);
        foreach (var transfer in transfers)
        {
            var session = transfer.IntoSession();
            session.UseChildrenState();
            SessionUtilities.RefreshSessionSizes(session);
            // The key is the Guid form of the transfer's string id. If two ids give the same Guid,
            // TryAdd keeps the first session.
            _sessions.TryAdd(BuildSessionTreeItems.StringToGuid(transfer.id), session);
        }
    }

    public Task Stop()
    {
        _sessions.Clear();
        return Task.CompletedTask;
    }

    public Session? Find(Guid id)
    {
        return _sessions.TryGetValue(id, out var session) ? session : null;
    }

    public IEnumerable<Session> GetAll()
    {
        // ConcurrentDictionary.Values returns a snapshot of the sessions at the time of the call,
        // so later additions and removals do not show up in it.
        return _sessions.Values;
    }

    public void OnRequested(TransferRequestedEvent @event)
    {
        var session = @event.ToSession();
        // A repeated event for an id already in the table is ignored, and the existing session
        // stays.
        _sessions.TryAdd(@event.TransferId, session);
    }

    public void OnQueued(TransferQueuedEvent @event)
    {
        var session = @event.ToSession();
        _sessions.TryAdd(@event.TransferId, session);
    }

    public void OnThrottled(TransferThrottledEvent @event)
    {
        // Applies the event to the session only if its id is in the table.
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnStarted(TransferStartedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnProgress(TransferProgressEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnPaused(TransferPausedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnFinished(TransferFinishedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnRemoved(TransferRemovedEvent @event)
    {
        if (!_sessions.TryGetValue(@event.TransferId, out var session))
        {
            return;
        }

        session.Apply(@event);
        // If the root still has children after the removal is applied, the session stays, for
        // example when one of two files is removed. It is dropped only when none are left.
        if (session.Root.Children.Any())
        {
            // The same instance is passed as both the new and the comparison value, so the entry
            // is replaced by itself if it is still stored.
            _sessions.TryUpdate(@event.TransferId, session, session);
            return;
        }

        _sessions.TryRemove(@event.TransferId, out _);
    }

    /// <summary>
    /// File download, upload, failure and rejection all carry TransferFinishedEvent, so they use
    /// the same Apply overload as OnFinished.
    /// </summary>
    public void OnFileDownloaded(TransferFinishedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnFileUploaded(TransferFinishedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnFileFailed(TransferFinishedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnVerifyChecksumFinished(VerifyChecksumFinishedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnVerifyChecksumProgress(VerifyChecksumProgressEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnVerifyChecksumStarted(VerifyChecksumStartedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnFinalizeChecksumFinished(FinalizeChecksumFinishedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnFinalizeChecksumProgress(FinalizeChecksumProgressEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnFinalizeChecksumStarted(FinalizeChecksumStartedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnTransferFailed(TransferFinishedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnFilePending(FilePendingEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    public void OnFileRejected(TransferFinishedEvent @event)
    {
        TryUpdate(@event.TransferId, (session) => session.Apply(@event));
    }

    // try update session with a specific id with the provided action
    private void TryUpdate(Guid id, Action<Session> action)
    {
        if (!_sessions.TryGetValue(id, out var value))
        {
            return;
        }

        action(value);

        _sessions.TryUpdate(id, value, value);
    }
}
