/*
 * Holds a session offered by a peer in a small struct. The value is set once by the constructor
 * and can only be read after that, and the obsolete mark flags any use of it.
 */
using BrareVan.MelranexDrop.Entities.Sessions;
using Session = BrareVan.MelranexDrop.Entities.Sessions.Session;

namespace BrareVan.MelranexDrop.Entities.Common.ClientNotifications
{
    /// <summary>
    /// Wraps a session offered by a peer.
    /// </summary>
    [System.Obsolete("not used in v5")]
    public struct PeerRequestSessionClientNotification
    {
        /// <summary>
        /// A getter-only property, so only the constructor can assign it.
        /// </summary>
        public Session RequestedEvent { get; }
        
        public PeerRequestSessionClientNotification(Session requestedEvent)
        {
            RequestedEvent = requestedEvent;
        }
    }
}
