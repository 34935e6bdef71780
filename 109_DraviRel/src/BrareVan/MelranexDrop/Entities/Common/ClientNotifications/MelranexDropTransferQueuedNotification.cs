using BrareVan.MelranexDrop.Core.MelranexDropEvents;

namespace BrareVan.MelranexDrop.Entities.Common.ClientNotifications
{
    /// <summary>
    /// On events that are inevitable. Peer is asking us to receive a file.
    /// </summary>
    [System.Obsolete("not used in v5")]
    public readonly struct MelranexDropTransferQueuedNotification
    {
        public TransferQueuedEvent RequestedEvent { get; }
        public MelranexDropTransferQueuedNotification(TransferQueuedEvent requestedEvent)
        {
            RequestedEvent = requestedEvent;
        }
    }
}
