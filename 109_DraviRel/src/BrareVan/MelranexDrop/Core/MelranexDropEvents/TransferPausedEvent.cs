using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents
{
    /// <summary>
    /// Unlike the deferred event, this one is public and implements IMelranexDropEvent.
    /// </summary>
    public record struct TransferPausedEvent(Guid TransferId, string FileId) : IMelranexDropEvent;
}
