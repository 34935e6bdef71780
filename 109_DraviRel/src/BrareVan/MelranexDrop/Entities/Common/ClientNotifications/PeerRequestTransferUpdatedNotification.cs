/*
 * Wraps one TransferProgressEvent, which holds a transfer's progress. The readonly struct sets it
 * once in the constructor and exposes it only through a getter.
 */
using BrareVan.MelranexDrop.Core.MelranexDropEvents;

namespace BrareVan.MelranexDrop.Entities.Common.ClientNotifications
{
    /// <summary>
    /// Wraps the progress data of a transfer.
    /// </summary>
    [System.Obsolete("not used in v5")]
    public readonly struct PeerRequestTransferUpdatedNotification
    {
        public TransferProgressEvent TransferData { get; }

        /// <summary>
        /// The constructor does no validation and just stores the given event.
        /// </summary>
        public PeerRequestTransferUpdatedNotification(TransferProgressEvent transferData)
        {
            TransferData = transferData;
        }
    }
}
