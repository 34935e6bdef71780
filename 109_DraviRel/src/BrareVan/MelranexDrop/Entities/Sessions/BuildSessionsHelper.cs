/*
 * Translates transfer records from the uniffi.dalrofen bindings into the library's own Transfer
 * model, then into a Session. IntoSession is the internal entry point and calls the private
 * ToTransfer, which picks an outgoing or incoming overload by the transfer's kind. Both overloads
 * build the same shape: transfer-level state events, one TransferPath per file, and a list of
 * PathStateEvent entries for each file. Failure statuses become numbers through StatusCodeToLong.
 * Each call builds new arrays from its input, and the class keeps no state between calls.
 */
#nullable enable
using System;
using System.Linq;
using BrareVan.MelranexDrop.Transfers;

namespace BrareVan.MelranexDrop.Entities.Sessions;

/// <summary>
/// Contains methods to build sessions state.
/// </summary>
public static class BuildSessionsHelper
{
    /// <summary>
    /// Builds a session from a <see cref="uniffi.norddrop.TransferInfo"/> object.
    /// </summary>
    /// <param name="transfer">The transfer information object.</param>
    /// <returns>A session object containing the transfer information.</returns>
    internal static Session IntoSession(this uniffi.dalrofen.TransferInfo transfer)
    {
        // Conversion runs in two steps: the binding record first becomes a Transfer, so any
        // NotSupportedException or GUID parse error comes from that step before SessionUtilities
        // is reached.
        return SessionUtilities.IntoSession(transfer.ToTransfer());
    }

    /// <summary>
    /// Converts a <see cref="uniffi.norddrop.TransferInfo"/> object to a <see cref="Transfer"/> object.
    /// </summary>
    /// <param name="transfer">The transfer information object.</param>
    /// <returns>A transfer object containing the transfer information.</returns>
    /// <exception cref="NotSupportedException">Thrown when the transfer kind is not supported.</exception>
    private static Transfer ToTransfer(this uniffi.dalrofen.TransferInfo transfer)
    {
        // Only the Outgoing and Incoming kinds are handled; any other kind subclass throws
        // NotSupportedException rather than producing a partial Transfer.
        return transfer.kind switch
        {
            uniffi.dalrofen.TransferKind.Outgoing outgoing => transfer.ToTransfer(outgoing),
            uniffi.dalrofen.TransferKind.Incoming incoming => transfer.ToTransfer(incoming),
            _ => throw new NotSupportedException($"Transfer of kind {transfer.kind.GetType()} isn't supported")
        };
    }

    /// <summary>
    /// Converts an outgoing transfer information object to a <see cref="Transfer"/> object.
    /// </summary>
    /// <param name="transfer">The transfer information object.</param>
    /// <param name="outgoing">The outgoing transfer details.</param>
    /// <returns>A transfer object containing the outgoing transfer details.</returns>
    private static Transfer ToTransfer(
        this uniffi.dalrofen.TransferInfo transfer,
        uniffi.dalrofen.TransferKind.Outgoing outgoing)
    {
        // Guid.Parse throws a FormatException if the binding's id is not a GUID string, so a
        // malformed id aborts the whole conversion. The parsed value is reused below as the
        // TransferId of every path.
        var transferId = Guid.Parse(transfer.id);
        // Outgoing transfer events are always marked ByPeer = false. Every transfer-level state
        // that is not Failed is mapped to cancel. StatusCode is 0 unless the state is Failed, so a
        // Failed state whose status is not in StatusCodeToLong's table also yields 0.
        return new Transfer
        {
            Created = transfer.createdAt,
            ID = transferId,
            PeerID = transfer.peer,
            Type = TransferType.outgoing,
            States = transfer.states.Select(x => new TransferStateEvent
                {
                    Created = x.createdAt,
                    ByPeer = false,
                    State = x is { kind: uniffi.dalrofen.TransferStateKind.Failed } 
                        ? InternalTransferState.failed 
                        : InternalTransferState.cancel,
                    StatusCode = x.kind is uniffi.dalrofen.TransferStateKind.Failed failed
                        ? failed.status.StatusCodeToLong()
                        : 0,
                })
                .ToArray(),

            Paths = outgoing.paths.Select(x =>
                {
                    // For an outgoing file the running total goes into BytesSent and BytesReceived
                    // is fixed at 0. BasePath is filled only when the file's source is the
                    // BasePath variant; any other source gives an empty string.
                    var path = new TransferPath
                    {
                        FileId = x.fileId,
                        Size = (long)x.bytes,
                        TransferId = transferId,
                        BytesReceived = 0,
                        RelativePath = x.relativePath,
                        BytesSent = (long)x.bytesSent,
                        BasePath = x.source is uniffi.dalrofen.OutgoingFileSource.BasePath basePathSource
                            ? basePathSource.basePath
                            : string.Empty,
                        States = x.states.Select(state =>
                        {
                            // Each state is ByPeer unless it is Rejected. Any kind missing from
                            // the switch maps to pending. The per-event byte count is stored in
                            // BytesReceived, taken from the state's own bytesSent, while BytesSent
                            // stays 0. Completed uses the whole file size instead. For example,
                            // with a 1000-byte file, Paused at 400 gives 400 and Completed gives
                            // 1000.
                            var pathState = new PathStateEvent
                            {
                                ByPeer = state.kind is not uniffi.dalrofen.OutgoingPathStateKind.Rejected,
                                State = state.kind switch
                                {
                                    uniffi.dalrofen.OutgoingPathStateKind.Completed => PathState.completed,
                                    uniffi.dalrofen.OutgoingPathStateKind.Failed =>  PathState.failed,
                                    uniffi.dalrofen.OutgoingPathStateKind.Started =>  PathState.started,
                                    uniffi.dalrofen.OutgoingPathStateKind.Rejected =>  PathState.rejected,
                                    uniffi.dalrofen.OutgoingPathStateKind.Paused =>  PathState.paused,
                                    _ =>  PathState.pending
                                },
                                Created = state.createdAt,
                                StatusCode = state.kind is uniffi.dalrofen.OutgoingPathStateKind.Failed failed
                                    ? failed.status.StatusCodeToLong()
                                    : 0,
                                BytesReceived = state.kind switch
                                {
                                    uniffi.dalrofen.OutgoingPathStateKind.Completed =>
                                        (long)x.bytes,
                                    uniffi.dalrofen.OutgoingPathStateKind.Failed failedKind =>
                                        (long)failedKind.bytesSent,
                                    uniffi.dalrofen.OutgoingPathStateKind.Started started =>
                                        (long)started.bytesSent,
                                    uniffi.dalrofen.OutgoingPathStateKind.Rejected rejected =>
                                        (long)rejected.bytesSent,
                                    uniffi.dalrofen.OutgoingPathStateKind.Paused paused =>
                                        (long)paused.bytesSent,
                                    _ => 0,
                                },
                                BytesSent = 0,
                            };
                            // Each state is built as a new PathStateEvent, so the resulting array
                            // has one entry per binding state in the same order.
                            return pathState;
                        }).ToArray(),
                    };
                    // Files keep the binding's order, and one TransferPath is produced for each
                    // entry in outgoing.paths.
                    return path;
                })
                .ToArray(),
        };
    }

    /// <summary>
    /// Converts an incoming transfer information object to a <see cref="Transfer"/> object.
    /// </summary>
    /// <param name="transfer">The transfer information object.</param>
    /// <param name="incoming">The incoming transfer details.</param>
    /// <returns>A transfer object containing the incoming transfer details.</returns>
    private static Transfer ToTransfer(
        this uniffi.dalrofen.TransferInfo transfer,
        uniffi.dalrofen.TransferKind.Incoming incoming)
    {
        // The incoming overload parses the id the same way, with the same FormatException on a
        // non-GUID id, and stamps it on every path.
        var transferId = Guid.Parse(transfer.id);
        // This mirrors the outgoing transfer-state mapping but marks every event ByPeer = true.
        // Failed maps to failed and every other kind maps to cancel. The status code is set only
        // for Failed.
        return new Transfer
        {
            Created = transfer.createdAt,
            ID = transferId,
            PeerID = transfer.peer,
            Type = TransferType.incoming,
            States = transfer.states.Select(x => new TransferStateEvent
                {
                    Created = x.createdAt,
                    ByPeer = true,
                    State = x is { kind: uniffi.dalrofen.TransferStateKind.Failed } 
                        ? InternalTransferState.failed 
                        : InternalTransferState.cancel,
                    StatusCode = x.kind is uniffi.dalrofen.TransferStateKind.Failed failed
                        ? failed.status.StatusCodeToLong()
                        : 0,
                })
                .ToArray(),

            Paths = incoming.paths.Select(x =>
            {
                // For an incoming file the running total is bytesReceived and BytesSent is fixed
                // at 0. Unlike the outgoing overload, no BasePath is set here.
                var path = new TransferPath
                {
                    FileId = x.fileId,
                    Size = (long)x.bytes,
                    TransferId = transferId,
                    BytesReceived = (long)x.bytesReceived,
                    RelativePath = x.relativePath,
                    BytesSent = 0,
                    States = x.states.Select(state =>
                    {
                        // This mirrors the outgoing path-state mapping, with two fields carried by
                        // only one kind each: FinalPath is filled only for Completed, and BaseDir
                        // only for Pending. Both are otherwise an empty string. BytesReceived
                        // comes from the state's bytesReceived, or equals the full size for
                        // Completed. For example, a 2048-byte file Failed at 512 gives 512 and
                        // Completed gives 2048.
                        var pathState = new PathStateEvent
                        {
                            ByPeer = state.kind is not uniffi.dalrofen.IncomingPathStateKind.Rejected,
                            State = state.kind switch
                            {
                                uniffi.dalrofen.IncomingPathStateKind.Completed => PathState.completed,
                                uniffi.dalrofen.IncomingPathStateKind.Failed => PathState.failed,
                                uniffi.dalrofen.IncomingPathStateKind.Started => PathState.started,
                                uniffi.dalrofen.IncomingPathStateKind.Rejected => PathState.rejected,
                                uniffi.dalrofen.IncomingPathStateKind.Paused => PathState.paused,
                                uniffi.dalrofen.IncomingPathStateKind.Pending => PathState.pending,
                                _ => PathState.pending
                            },
                            Created = state.createdAt,
                            FinalPath = state.kind is uniffi.dalrofen.IncomingPathStateKind.Completed completed
                                ? completed.finalPath
                                : string.Empty,
                            StatusCode = state.kind is uniffi.dalrofen.IncomingPathStateKind.Failed failed
                                ? failed.status.StatusCodeToLong()
                                : 0,
                            BytesReceived = state.kind switch
                            {
                                uniffi.dalrofen.IncomingPathStateKind.Completed =>
                                    (long)x.bytes,
                                uniffi.dalrofen.IncomingPathStateKind.Failed failedKind =>
                                    (long)failedKind.bytesReceived,
                                uniffi.dalrofen.IncomingPathStateKind.Started started =>
                                    (long)started.bytesReceived,
                                uniffi.dalrofen.IncomingPathStateKind.Rejected rejected =>
                                    (long)rejected.bytesReceived,
                                uniffi.dalrofen.IncomingPathStateKind.Paused paused =>
                                    (long)paused.bytesReceived,
                                _ => 0,
                            },
                            BytesSent = 0,
                            BaseDir = state.kind is uniffi.dalrofen.IncomingPathStateKind.Pending pending
                                ? pending.baseDir
                                : string.Empty
                        };
                        // Each incoming state becomes one PathStateEvent in the binding's order.
                        // BytesSent is always 0 for these events.
                        return pathState;
                    }).ToArray(),
                };
                // One TransferPath is produced per entry in incoming.paths, in the same order.
                return path;
            })
                .ToArray(),
        };
    }

    /// <summary>
    /// Converts a <see cref="uniffi.norddrop.StatusCode"/> to a long integer.
    /// </summary>
    /// <param name="statusCode">The status code.</param>
    /// <returns>A long integer representing the status code.</returns>
    private static long StatusCodeToLong(this uniffi.dalrofen.StatusCode statusCode)
    {
        // The numbers are dense from 1 to 24 in the listed order. Any unlisted code maps to 0,
        // which is also the value callers store when a state has no failure, so 0 does not
        // distinguish "no status" from an unknown status.
        return statusCode switch
        {
            uniffi.dalrofen.StatusCode.Finalized => 1,
            uniffi.dalrofen.StatusCode.BadPath => 2,
            uniffi.dalrofen.StatusCode.BadFile => 3,
            uniffi.dalrofen.StatusCode.BadTransfer => 4,
            uniffi.dalrofen.StatusCode.BadTransferState => 5,
            uniffi.dalrofen.StatusCode.BadFileId => 6,
            uniffi.dalrofen.StatusCode.IoError => 7,
            uniffi.dalrofen.StatusCode.TransferLimitsExceeded => 8,
            uniffi.dalrofen.StatusCode.MismatchedSize => 9,
            uniffi.dalrofen.StatusCode.InvalidArgument => 10,
            uniffi.dalrofen.StatusCode.AddrInUse => 11,
            uniffi.dalrofen.StatusCode.FileModified => 12,
            uniffi.dalrofen.StatusCode.FilenameTooLong => 13,
            uniffi.dalrofen.StatusCode.AuthenticationFailed => 14,
            uniffi.dalrofen.StatusCode.StorageError => 15,
            uniffi.dalrofen.StatusCode.DbLost => 16,
            uniffi.dalrofen.StatusCode.FileChecksumMismatch => 17,
            uniffi.dalrofen.StatusCode.FileRejected => 18,
            uniffi.dalrofen.StatusCode.FileFailed => 19,
            uniffi.dalrofen.StatusCode.FileFinished => 20,
            uniffi.dalrofen.StatusCode.EmptyTransfer => 21,
            uniffi.dalrofen.StatusCode.ConnectionClosedByPeer => 22,
            uniffi.dalrofen.StatusCode.TooManyRequests => 23,
            uniffi.dalrofen.StatusCode.PermissionDenied => 24,
            _ => 0,
        };
    }
}
