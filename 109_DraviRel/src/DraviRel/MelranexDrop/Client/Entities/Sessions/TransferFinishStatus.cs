/*
 * Lists the finish statuses a transfer or file can carry, from None and Finalized to error kinds
 * for paths, I/O, limits, checksums, authentication, storage and peer connections.
 */
#nullable enable

namespace DraviRel.MelranexDrop.Client.Entities.Sessions;

public enum TransferFinishStatus
{
    None,
    Finalized,
    BadPath,
    BadFile,
    BadTransfer,
    BadTransferState,
    BadFileId,
    IoError,
    TransferLimitsExceeded,
    MismatchedSize,
    InvalidArgument,
    AddrInUse,
    FileModified, 
    FilenameTooLong,
    AuthenticationFailed,
    StorageError,
    DbLost,
    FileChecksumMismatch,
    FileRejected,
    FileFailed,
    FileFinished,
    EmptyTransfer,
    ConnectionClosedByPeer,
    TooManyRequests,
    PermissionDenied, 
}
