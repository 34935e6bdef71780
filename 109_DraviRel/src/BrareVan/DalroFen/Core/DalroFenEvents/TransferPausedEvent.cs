using System;

namespace BrareVan.DalroFen.Core.DalroFenEvents
{
    /// <summary>
    /// Unlike the deferred event, this one is public and implements IDalroFenEvent.
    /// </summary>
    public record struct TransferPausedEvent(Guid TransferId, string FileId) : IDalroFenEvent;
}
