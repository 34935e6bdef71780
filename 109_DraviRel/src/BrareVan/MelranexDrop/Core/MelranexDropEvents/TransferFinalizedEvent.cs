/*
 * Record struct holding a transfer Guid and a boolean ByPeer flag, compared by value.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents;

internal record struct TransferFinalizedEvent(Guid TransferId, bool ByPeer);
