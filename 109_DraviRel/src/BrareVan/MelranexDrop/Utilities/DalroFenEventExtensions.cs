/*
 * Builds Session trees from transfer events and keeps them current as later events arrive.
 * Requested and queued events become a Transfer, which IntoSession turns into a session before
 * parent states are derived from their children. Most later events find one node by file id
 * through ApplyNode, set its State and ProgressState, then recompute states and sizes. The
 * finished event can cover one file or every file that is not yet terminal, and it chooses each
 * final status from the code, the reason, the direction, who ended the transfer and the node's
 * state.
 */
using System;
using System.Linq;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities.Sessions;
using BrareVan.MelranexDrop.Transfers;

namespace BrareVan.MelranexDrop.Utilities;

internal static class MelranexDropEventExtensions
{
    internal static Session ToSession(this TransferRequestedEvent @event)
    {
        // No base path is set here; FilePendingEvent fills in the root path later while it is
        // still empty.
        var session = ToTransfer(@event).IntoSession();
        session.UseChildrenState();

        return session;
    }

    internal static Session ToSession(this TransferQueuedEvent @event)
    {
        var session = ToTransfer(@event).IntoSession();
        session.Root.FullPath = @event.BasePath;

        BuildSessionTreeItems.UpdateFullPath(session.Root);

        session.UseChildrenState();

        return session;
    }

    /// <summary>
    /// Started and progress events make the same change: they record the bytes so far, set
    /// InProgress and clear any throttling or checksum marker.
    /// </summary>
    internal static Session Apply(this Session session, TransferStartedEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.Downloaded = @event.Transferred;
            node.State = SessionNodeStatus.InProgress;
            node.ProgressState = SessionNodeProgressState.None;
        });

    /// <summary>
    /// Throttling keeps the node InProgress and only flags it; the next started or progress event
    /// resets the flag to None.
    /// </summary>
    internal static Session Apply(this Session session, TransferThrottledEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.Downloaded = @event.Transferred;
            node.ProgressState = SessionNodeProgressState.Throttled;
            node.State = SessionNodeStatus.InProgress;
        });

    internal static Session Apply(this Session session, TransferProgressEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.Downloaded = @event.Transferred;
            node.State = SessionNodeStatus.InProgress;
            node.ProgressState = SessionNodeProgressState.None;
        });

    internal static Session Apply(this Session session, TransferPausedEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.State = SessionNodeStatus.Paused;
            node.ProgressState = SessionNodeProgressState.None;
        });

    internal static Session Apply(this Session session, TransferFinishedEvent @event)
    {
        var fileId = @event.AdditionalEventData.FileId;
        // A null or empty file id makes the event apply to every file in the session.
        bool isFile = !string.IsNullOrEmpty(fileId);
        // Files already in a terminal state are skipped, so a transfer-wide event does not
        // overwrite files that finished earlier.
        var nodes = session.GetFiles().Where(x => (x.Id == fileId || !isFile) && !x.IsTerminalState()).ToList();

        foreach (var node in nodes)
        {
            // The status is computed from the node's state before that state is overwritten, and
            // the cancel-versus-reject rules depend on it.
            node.State = @event.ToNodeStatus(node, session);

            // Only a single-file event on an incoming session copies the event's Path into the
            // node.
            if (isFile && session.Direction == InOut.In)
            {
                node.FullPath = @event.AdditionalEventData.Path;
            }
        }

        // States and sizes are rolled up before the root is tested, so the test sees the effect of
        // this event.
        session.UseChildrenState();
        session.RefreshSessionSizes();

        if (session.Root.IsTerminalState())
        {
            // A transfer-wide event marks the session terminated, while a per-file event keeps the
            // previous flag; FinishedTime is set again on each finished event that leaves the root
            // terminal.
            session.IsTerminated = !isFile || session.IsTerminated;
            session.FinishedTime = @event.Timestamp.TimeStampToDateTime();
        }

        return session;
    }

    /// <summary>
    /// Ending verification clears the marker but leaves the node InProgress; only the transfer
    /// finished handler assigns a final status.
    /// </summary>
    internal static Session Apply(this Session session, VerifyChecksumFinishedEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.ProgressState = SessionNodeProgressState.None;
            node.State = SessionNodeStatus.InProgress;
        });

    /// <summary>
    /// Only the state is forced here, so the Verifying marker set by the started event stays in
    /// place.
    /// </summary>
    internal static Session Apply(this Session session, VerifyChecksumProgressEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.ProgressState = node.ProgressState;
            node.State = SessionNodeStatus.InProgress;
        });

    internal static Session Apply(this Session session, VerifyChecksumStartedEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.ProgressState = SessionNodeProgressState.Verifying;
            node.State = SessionNodeStatus.InProgress;
        });

    internal static Session Apply(this Session session, FinalizeChecksumFinishedEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.ProgressState = SessionNodeProgressState.None;
            node.State = SessionNodeStatus.InProgress;
        });

    internal static Session Apply(this Session session, FinalizeChecksumProgressEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.ProgressState = node.ProgressState;
            node.State = SessionNodeStatus.InProgress;
        });

    internal static Session Apply(this Session session, FinalizeChecksumStartedEvent @event) =>
        session.ApplyNode(@event.FileId, node =>
        {
            node.State = SessionNodeStatus.InProgress;
            node.ProgressState = SessionNodeProgressState.Finalizing;
        });

    internal static Session Apply(this Session session, FilePendingEvent @event)
    {
        // The root path is taken from the first pending event only, then UpdateFullPath runs on
        // the root.
        if (string.IsNullOrEmpty(session.Root.FullPath))
        {
            session.Root.FullPath = @event.basePath;
            BuildSessionTreeItems.UpdateFullPath(session.Root);
        }

        // A pending file is shown as Paused, not Pending, and the outgoing cancel-versus-reject
        // rule in ToNodeStatus looks for this Paused state.
        session.ApplyNode(@event.FileId, node =>
        {
            node.State = SessionNodeStatus.Paused;
            node.ProgressState = SessionNodeProgressState.None;
        });

        return session;
    }

    internal static Session Apply(this Session session, TransferRemovedEvent @event)
    {
        // Removing the file is followed by the same roll-up as in ApplyNode, so parent states and
        // sizes are recomputed without it.
        session.Root.Remove(@event.FileId);
        session.UseChildrenState();
        session.RefreshSessionSizes();

        return session;
    }

    /// <summary>
    /// Incoming paths get no state events, so each starts with no current state until one is
    /// recorded.
    /// </summary>
    private static Transfer ToTransfer(this TransferRequestedEvent @event) =>
        new()
        {
            ID = @event.TransferId,
            PeerID = @event.Peer,
            Created = @event.Timestamp,
            Type = TransferType.incoming,
            Paths = @event.Files.Select(x => new TransferPath
            {
                TransferId = @event.TransferId,
                FileId = x.Index,
                RelativePath = x.Path,
                Size = x.Size,
            }).ToArray(),
        };

    /// <summary>
    /// Outgoing paths start with one pending event stamped with the queue time, which makes pending
    /// their current state.
    /// </summary>
    private static Transfer ToTransfer(this TransferQueuedEvent @event) =>
        new()
        {
            ID = @event.TransferId,
            Type = TransferType.outgoing,
            PeerID = @event.Peer,
            Created = @event.Timestamp,
            Paths = @event.Files.Select(x => new TransferPath
            {
                TransferId = @event.TransferId,
                FileId = x.Index,
                RelativePath = x.Path,
                Size = x.Size,
                States = new[]
                {
                    new PathStateEvent
                    {
                        State = PathState.pending,
                        Created = @event.Timestamp,
                    },
                },
            }).ToArray(),
        };

    private static SessionNodeStatus ToNodeStatus(
        this TransferFinishedEvent @event,
        SessionNode node,
        Session session)
    {
        var status = @event.AdditionalEventData.Status;

        // A zero status defers to the reason. For incoming sessions, a cancel, rejection or
        // finalize gives Rejected only when it is done locally while both the node and the root
        // are still Pending, and Canceled otherwise. For outgoing sessions it gives Rejected only
        // when the peer ends it while both are Paused. Downloaded or uploaded gives Success, and
        // failures give Fail. A nonzero status is cast to TransferFinishStatus: FileRejected and
        // FileFinished map directly, and any other value gives Fail. An unknown reason or
        // direction throws ArgumentOutOfRangeException.
        return status switch
        {
            0 =>
                @event.Reason switch
                {
                    TransferFinishedEventReason.TransferCanceled or
                    TransferFinishedEventReason.FileRejected or
                    TransferFinishedEventReason.TransferFinalized =>
                        session.Direction switch
                        {
                            InOut.In =>
                                (@event.AdditionalEventData.ByPeer ||
                                 !(node.State == SessionNodeStatus.Pending &&
                                   session.Root.State == SessionNodeStatus.Pending))
                                    ? SessionNodeStatus.Canceled
                                    : SessionNodeStatus.Rejected,

                            InOut.Out =>
                                // If it's a send session, check that
                                // the transfer wasn't canceled or finalized by peer
                                (!@event.AdditionalEventData.ByPeer ||
                                 !(node.State == SessionNodeStatus.Paused &&
                                   session.Root.State == SessionNodeStatus.Paused))
                                    ? SessionNodeStatus.Canceled
                                    : SessionNodeStatus.Rejected,

                            _ => throw new ArgumentOutOfRangeException(),
                        },

                    TransferFinishedEventReason.FileDownloaded
                        or TransferFinishedEventReason.FileUploaded
                        => SessionNodeStatus.Success,

                    TransferFinishedEventReason.FileFailed or
                        TransferFinishedEventReason.TransferFailed
                        => SessionNodeStatus.Fail,

                    _ => throw new ArgumentOutOfRangeException(),
                },

            _ =>
                (TransferFinishStatus)status switch
                {
                    TransferFinishStatus.FileRejected => SessionNodeStatus.Rejected,
                    TransferFinishStatus.FileFinished => SessionNodeStatus.Success,
                    _ => SessionNodeStatus.Fail,
                },
        };
    }

    private static Session ApplyNode(this Session session, string nodeId, Action<SessionNode> action)
    {
        var node = session.Find(nodeId);

        action.Invoke(node);

        // Each single-node handler goes through here, so the roll-up of states and sizes follows
        // every change.
        session.UseChildrenState();
        session.RefreshSessionSizes();

        return session;
    }
}
