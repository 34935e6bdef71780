using BrareVan.DalroFen.Core.Logging;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;

namespace BrareVan.DalroFen.Transfers
{
    /// <summary>
    /// Names are lower case, so any string form of these values will be lower case too.
    /// </summary>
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
