/*
 * Internal value-type record grouping a new transfer's id, peer string, start source and file path
 * array, with value equality.
 */
using System;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents
{
    internal record struct TransferInitiatedEvent(
        Guid TransferId,
        string Peer,
        global::BrareVan.MelranexDrop.Entities.Sessions.StartSource Source,
        global::BrareVan.MelranexDrop.Core.MelranexDropEvents.FilePath[] Files);
}
