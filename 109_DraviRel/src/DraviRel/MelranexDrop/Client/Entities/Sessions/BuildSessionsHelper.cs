/*
 * Converts transfer records of the uniffi.dalrofen binding (TransferInfo) into the client's
 * Transfer entity, and from there into a Session. ToTransfer picks an outgoing or incoming mapper
 * by the transfer's kind. Each mapper copies the transfer-level state history and builds one
 * TransferPath per file, each with its own state history. StatusCodeToLong turns binding failure
 * codes into numbers, used wherever a state is Failed.
 */
using System;
using System.Linq;

using uniffi.dalrofen;

namespace DraviRel.MelranexDrop.Client.Entities.Sessions
{
    public static class BuildSessionsHelper
    {
        /// <summary>
        /// Goes through ToTransfer first, so an unsupported kind or a non-GUID id throws here
        /// before any Session is built.
        /// </summary>
        internal static Session IntoSession(this TransferInfo transfer)
            => transfer.ToTransfer().IntoSession();

        internal static Transfer ToTransfer(this TransferInfo transfer)
        {
            // Only Outgoing and Incoming kinds are mapped; any other kind throws
            // NotSupportedException rather than yielding a partial Transfer.
            return transfer.kind switch
            {
                TransferKind.Outgoing kind => ToTransfer(transfer, kind),
                TransferKind.Incoming kind => ToTransfer(transfer, kind),

                _ => throw new NotSupportedException($"Transfer of kind {transfer.kind.GetType()} isn't supported"),
            };
        }

        /// <summary>
        /// Maps a transfer this side is sending, so every transfer-level state is marked as not
        /// caused by the peer.
        /// </summary>
        private static Transfer ToTransfer(this TransferInfo transfer, TransferKind.Outgoing outgoing)
        {
            // Guid.Parse throws FormatException if the id is not a GUID; the parsed value is also
            // stamped on every path as TransferId.
            var transferId = Guid.Parse(transfer.id);

            // A transfer-level state is RecoverableFailure only when its kind is Failed and
            // Success otherwise, with StatusCode 0 unless it failed.
            return new Transfer
            {
                Created = transfer.createdAt,
                ID = transferId,
                PeerID = transfer.peer,
                Type = TransferType.outgoing,
                States = transfer.states.Select(x => new TransferStateEvent()
                {
                    Created = x.createdAt,
                    ByPeer = false,
                    State = x is { kind: TransferStateKind.Failed } ? InternalTransferState.RecoverableFailure : InternalTransferState.Success,
                    StatusCode = x.kind is TransferStateKind.Failed failed ? StatusCodeToLong(failed.status) : 0,
                })
                .ToArray(),

                Paths = outgoing.paths.Select(x => new TransferPath()
                {
                    FileId = x.fileId,
                    Size = (long)x.bytes,
                    TransferId = transferId,
                    BytesReceived = 0,
                    RelativePath = x.relativePath,
                    BytesSent = (long)x.bytesSent,
                    BasePath = x.source is OutgoingFileSource.BasePath basePathSource ? basePathSource.basePath : string.Empty,
                    States = x.states.Select(state => new PathStateEvent()
                    {
                        ByPeer = state.kind is not OutgoingPathStateKind.Rejected,
                        State = state.kind switch
                        {
                            OutgoingPathStateKind.Completed => PathState.completed,
                            OutgoingPathStateKind.Failed => PathState.failed,
                            OutgoingPathStateKind.Started => PathState.started,
                            OutgoingPathStateKind.Rejected => PathState.rejected,
                            OutgoingPathStateKind.Paused => PathState.paused,

                            _ => PathState.pending,
                        },
                        Created = state.createdAt,
                        StatusCode = state.kind is OutgoingPathStateKind.Failed failed ? StatusCodeToLong(failed.status) : 0,
                        BytesReceived = state.kind switch
                        {
                            OutgoingPathStateKind.Completed => (long)x.bytes,
                            OutgoingPathStateKind.Failed failedState => (long)failedState.bytesSent,
                            OutgoingPathStateKind.Started started => (long)started.bytesSent,
                            OutgoingPathStateKind.Rejected rejected => (long)rejected.bytesSent,
                            OutgoingPathStateKind.Paused paused => (long)paused.bytesSent,

                            _ => 0,
                        },
                        BytesSent = 0,
                    })
                    .ToArray(),
                })
                .ToArray()
            };
        }

        /// <summary>
        /// Mirrors the outgoing mapper for files being received: all transfer-level states are
        /// attributed to the peer, BytesSent is 0 and received bytes come from bytesReceived.
        /// BasePath is never set for incoming paths.
        /// </summary>
        private static Transfer ToTransfer(this TransferInfo transfer, TransferKind.Incoming incoming)
        {
            var transferId = Guid.Parse(transfer.id);

            return new Transfer
            {
                Created = transfer.createdAt,
                ID = transferId,
                PeerID = transfer.peer,
                Type = TransferType.incoming,
                States = transfer.states.Select(x => new TransferStateEvent()
                {
                    Created = x.createdAt,
                    ByPeer = true,
                    State = x is { kind: TransferStateKind.Failed } ? InternalTransferState.RecoverableFailure : InternalTransferState.Success,
                    StatusCode = x.kind is TransferStateKind.Failed failed ? StatusCodeToLong(failed.status) : 0,
                })
                .ToArray(),

                Paths = incoming.paths.Select(x => new TransferPath()
                {
                    FileId = x.fileId,
                    Size = (long)x.bytes,
                    TransferId = transferId,
                    BytesReceived = (long)x.bytesReceived,
                    RelativePath = x.relativePath,
                    BytesSent = 0,
                    States = x.states.Select(state => new PathStateEvent()
                    {
                        ByPeer = state.kind is not IncomingPathStateKind.Rejected,
                        State = state.kind switch
                        {
                            IncomingPathStateKind.Completed => PathState.completed,
                            IncomingPathStateKind.Failed => PathState.failed,
                            IncomingPathStateKind.Started => PathState.started,
                            IncomingPathStateKind.Rejected => PathState.rejected,
                            IncomingPathStateKind.Paused => PathState.paused,
                            IncomingPathStateKind.Pending => PathState.pending,

                            _ => PathState.pending,
                        },
                        Created = state.createdAt,

                        FinalPath = state.kind is IncomingPathStateKind.Completed completed ? completed.finalPath : string.Empty,
                        StatusCode = state.kind is IncomingPathStateKind.Failed failed ? StatusCodeToLong(failed.status) : 0,

                        BytesReceived = state.kind switch
                        {
                            IncomingPathStateKind.Completed => (long)x.bytes,
                            IncomingPathStateKind.Failed failedState => (long)failedState.bytesReceived,
                            IncomingPathStateKind.Started started => (long)started.bytesReceived,
                            IncomingPathStateKind.Rejected rejected => (long)rejected.bytesReceived,
                            IncomingPathStateKind.Paused paused => (long)paused.bytesReceived,

                            _ => 0,
                        },
                        BytesSent = 0,

                        BaseDir = state.kind is IncomingPathStateKind.Pending pending ? pending.baseDir : string.Empty,
                    })
                    .ToArray(),
                })
                .ToArray()
            };
        }

        /// <summary>
        /// Maps each known binding status to a fixed number from 1 to 24, for example Finalized to
        /// 1 and PermissionDenied to 24. An unlisted status gives 0, the same value used for states
        /// that did not fail.
        /// </summary>
        private static long StatusCodeToLong(this uniffi.dalrofen.StatusCode statusCode)
        {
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
}
