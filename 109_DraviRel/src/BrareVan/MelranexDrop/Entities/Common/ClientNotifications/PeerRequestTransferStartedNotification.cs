/*
 * Carries one TransferStartedEvent. The constructor fixes the value, and the readonly struct keeps
 * it from being changed in place.
 */
using BrareVan.MelranexDrop.Core.MelranexDropEvents;

namespace BrareVan.MelranexDrop.Entities.Common.ClientNotifications
{
    /// <summary>
    /// Wraps the data of a started transfer.
    /// </summary>
    [System.Obsolete("not used in v5")]
    public readonly struct PeerRequestTransferStartedNotification
    {
        public TransferStartedEvent TransferData { get; }

        /// <summary>
        /// The constructor stores the argument without checking it, so a null argument stays null.
        /// </summary>
        public PeerRequestTransferStartedNotification(TransferStartedEvent transferData)
        {
            TransferData = transferData;
        }
    }
}
