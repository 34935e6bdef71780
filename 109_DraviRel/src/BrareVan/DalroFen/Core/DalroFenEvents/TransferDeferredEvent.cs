using System;

namespace BrareVan.DalroFen.Core.DalroFenEvents
{
    /// <summary>
    /// Internal and mutable: its positional properties can be set after construction.
    /// </summary>
    internal record struct TransferDeferredEvent(Guid TransferId, string Peer, int Status);
}
