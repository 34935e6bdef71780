/*
 * Lists why a transfer-finished event fired, separating file-level outcomes from whole-transfer
 * cancellation, failure and finalization.
 */
using DraviRel.MelranexDrop.Client.Common;
using DraviRel.MelranexDrop.Client.Entities.Sessions;
using DraviRel.MelranexDrop.Client.MelranexDropWrap;

#nullable enable

namespace DraviRel.MelranexDrop.Client.Entities.Sessions;

public enum TransferFinishedEventReason
{
    TransferCanceled,
    FileDownloaded,
    FileUploaded,
    FileFailed,
    FileRejected,
    TransferFailed,
    TransferFinalized
}
