/*
 * Internal value record carrying a transfer id, peer and numeric status.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents
{
    internal record struct TransferDeferredEvent(Guid TransferId, string Peer, int Status);
}
