/*
 * Wraps one TransferPausedEvent. The readonly struct sets the value once in its constructor and
 * after that only exposes it for reading.
 */
using BrareVan.MelranexDrop.Core.MelranexDropEvents;

namespace BrareVan.MelranexDrop.Entities.Common.ClientNotifications
{
    /// <summary>
    /// Wraps the data of a paused transfer.
    /// </summary>
    [System.Obsolete("not used in v5")]
    public readonly struct TransferPausedNotification
    {
        public TransferPausedEvent TransferData { get; }
        
        /// <summary>
        /// The constructor assigns the event directly and does no checks.
        /// </summary>
        public TransferPausedNotification(TransferPausedEvent transferData)
        {
            TransferData = transferData;
        }
    }
}
