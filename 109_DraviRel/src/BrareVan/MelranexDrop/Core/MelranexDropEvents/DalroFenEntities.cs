/*
 * Defines value-type records describing file-transfer events keyed by a transfer Guid, each
 * carrying peer, file identifiers or byte progress; the interface marks them as events.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents
{
    public record struct TransferProgressEvent(Guid TransferId, string FileId, long Transferred) : IMelranexDropEvent;

    /// <summary>
    /// Record equality compares the Files array by reference, so two events with equal file
    /// contents in separate arrays are unequal.
    /// </summary>
    public record struct TransferQueuedEvent(Guid TransferId, string Peer, string BasePath, TransferDetailedFile[] Files, long Timestamp) : IMelranexDropEvent;

    public record struct TransferRemovedEvent(Guid TransferId, string FileId) : IMelranexDropEvent;

    /// <summary>
    /// Files has the same reference-equality caveat as the queued event.
    /// </summary>
    public record struct TransferRequestedEvent(
        Guid TransferId,
        string Peer,
        TransferDetailedFile[] Files,
        long Timestamp
    ) : IMelranexDropEvent;

    public record struct TransferStartedEvent(Guid TransferId, string FileId, long Transferred) : IMelranexDropEvent;

    public record struct TransferThrottledEvent(Guid TransferId, string FileId, long Transferred);
}
