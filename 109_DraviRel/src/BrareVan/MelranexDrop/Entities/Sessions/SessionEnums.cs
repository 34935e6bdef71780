/*
 * Enumerations that describe sessions: transfer direction, the sub-state a running node is in, a
 * node's overall status, why a transfer finished, and which event reported it. Every value has an
 * explicit number, and a zero value of None is present in four of the five enums.
 * TransferFinishStatus uses the same names as the native StatusCode but each one is higher by one,
 * because None takes zero: BadPath is 2 here and 1 there.
 */
namespace BrareVan.MelranexDrop.Entities.Sessions
{
    public enum InOut
    {
        None = 0,
        In = 1,
        Out = 2,
    }

    /// <summary>
    /// Extra detail for a node that is in progress; None means no special sub-state.
    /// </summary>
    public enum SessionNodeProgressState
    {
        None = 0,
        Throttled = 1,
        Verifying = 2,
        Finalizing = 3,
    }

    public enum SessionNodeStatus
    {
        None = 0,
        Pending = 1,
        InProgress = 2,
        Success = 3,
        PartialSuccess = 4,
        Canceled = 5,
        Rejected = 6,
        Fail = 7,
        Paused = 8,
        TerminalRejected = 9,
    }

    /// <summary>
    /// Finalized is 1 here but 0 in the native StatusCode, so converting by number needs that
    /// offset of one.
    /// </summary>
    public enum TransferFinishStatus
    {
        None = 0,
        Finalized = 1,
        BadPath = 2,
        BadFile = 3,
        BadTransfer = 4,
        BadTransferState = 5,
        BadFileId = 6,
        IoError = 7,
        TransferLimitsExceeded = 8,
        MismatchedSize = 9,
        InvalidArgument = 10,
        AddrInUse = 11,
        FileModified = 12,
        FilenameTooLong = 13,
        AuthenticationFailed = 14,
        StorageError = 15,
        DbLost = 16,
        FileChecksumMismatch = 17,
        FileRejected = 18,
        FileFailed = 19,
        FileFinished = 20,
        EmptyTransfer = 21,
        ConnectionClosedByPeer = 22,
        TooManyRequests = 23,
        PermissionDenied = 24,
    }

    /// <summary>
    /// Starts at 0 with TransferCanceled and has no None value, so a default-initialized field
    /// reads as TransferCanceled.
    /// </summary>
    public enum TransferFinishedEventReason
    {
        TransferCanceled = 0,
        FileDownloaded = 1,
        FileUploaded = 2,
        FileFailed = 3,
        FileRejected = 4,
        TransferFailed = 5,
        TransferFinalized = 6,
    }
}
