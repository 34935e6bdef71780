/*
 * Carries one TransferFinishedEvent as read-only data. The value is set by the constructor and
 * can't be changed later, because the struct is readonly.
 */
using BrareVan.MelranexDrop.Core.MelranexDropEvents;

namespace BrareVan.MelranexDrop.Entities.Common.ClientNotifications
{
    /// <summary>
    /// Wraps the data of a finished transfer.
    /// </summary>
    [System.Obsolete("not used in v5")]
    public readonly struct PeerRequestTransferFinishedNotification
    {
        public TransferFinishedEvent TransferData { get; }

        /// <summary>
        /// The constructor passes the event through as it is, with no checks.
        /// </summary>
        public PeerRequestTransferFinishedNotification(TransferFinishedEvent transferData)
        {
            TransferData = transferData;
        }
    }
}
