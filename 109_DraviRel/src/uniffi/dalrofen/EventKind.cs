/*
 * Defines a closed set of transfer events as nested records deriving from one base record, each
 * variant carrying its own identifiers and payload. Consumers tell events apart by runtime type,
 * usually with pattern matching, and get value-based equality and printing from the record
 * semantics.
 */
using System;
using System.Collections.Generic;

namespace uniffi.dalrofen
{
    /// <summary>
    /// Record equality compares List fields by reference, so two events with equal file lists held
    /// in different List instances are unequal.
    /// </summary>
    internal record EventKind() : IEquatable<EventKind>
    {
        public record RequestReceived(string peer, string transferId, List<ReceivedFile> files) : EventKind();

        public record RequestQueued(string peer, string transferId, List<QueuedFile> files) : EventKind();

        /// <summary>
        /// FileStarted, FileProgress and FileThrottled have identical fields, so handlers must
        /// distinguish them by type rather than by shape.
        /// </summary>
        public record FileStarted(string transferId, string fileId, ulong transferred) : EventKind();

        public record FileProgress(string transferId, string fileId, ulong transferred) : EventKind();

        public record FileDownloaded(string transferId, string fileId, string finalPath) : EventKind();

        public record FileUploaded(string transferId, string fileId) : EventKind();

        /// <summary>
        /// Scoped to one file, unlike TransferFailed, which covers the whole transfer.
        /// </summary>
        public record FileFailed(string transferId, string fileId, Status status) : EventKind();

        public record FileRejected(string transferId, string fileId, bool byPeer) : EventKind();

        public record FilePaused(string transferId, string fileId) : EventKind();

        public record FileThrottled(string transferId, string fileId, ulong transferred) : EventKind();

        public record FilePending(string transferId, string fileId, string baseDir) : EventKind();

        public record TransferFinalized(string transferId, bool byPeer) : EventKind();

        public record TransferFailed(string transferId, Status status) : EventKind();

        public record TransferDeferred(string transferId, string peer, Status status) : EventKind();

        public record FinalizeChecksumStarted(string transferId, string fileId, ulong size) : EventKind();

        public record FinalizeChecksumFinished(string transferId, string fileId) : EventKind();

        public record FinalizeChecksumProgress(string transferId, string fileId, ulong bytesChecksummed) : EventKind();

        public record VerifyChecksumStarted(string transferId, string fileId, ulong size) : EventKind();

        public record VerifyChecksumFinished(string transferId, string fileId) : EventKind();

        public record VerifyChecksumProgress(string transferId, string fileId, ulong bytesChecksummed) : EventKind();

        /// <summary>
        /// Carries a StatusCode rather than Status, and no transfer or file id.
        /// </summary>
        public record RuntimeError(StatusCode status) : EventKind();
    }
}
