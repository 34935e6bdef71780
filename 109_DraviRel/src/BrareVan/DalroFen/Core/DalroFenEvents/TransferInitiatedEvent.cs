using System;

namespace BrareVan.DalroFen.Core.DalroFenEvents
{
    /// <summary>
    /// Record struct equality compares Files by array reference, not by contents.
    /// </summary>
    internal record struct TransferInitiatedEvent(
        Guid TransferId,
        string Peer,
        global::DraviRel.DalroFen.Client.Entities.Sessions.StartSource Source,
        global::DraviRel.DalroFen.Client.Core.DalroFenEvents.FilePath[] Files);
}
