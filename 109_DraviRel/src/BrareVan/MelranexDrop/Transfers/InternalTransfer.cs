/*
 * Internal enums for transfer direction, a terminal transfer state (cancel or failed) and per-path
 * progress. None of them set explicit values, so each member's number follows declaration order
 * and reordering members changes those numbers.
 */
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;
using BrareVan.MelranexDrop.Entities.Sessions;

namespace BrareVan.MelranexDrop.Transfers
{
    internal enum TransferType
    {
        incoming,
        outgoing
    }

    internal enum InternalTransferState
    {
        cancel,
        failed
    }
    internal enum PathState
    {
        pending,
        started,
        failed,
        completed,
        rejected,
        paused
    }
}
