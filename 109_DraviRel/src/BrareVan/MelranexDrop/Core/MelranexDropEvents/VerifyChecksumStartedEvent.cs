/*
 * Groups a transfer ID, file ID and size into one event value.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents
{
    /// <summary>
    /// As a record struct, two events are equal when all three fields match.
    /// </summary>
    internal record struct VerifyChecksumStartedEvent (Guid TransferId, string FileId, long Size);
}
