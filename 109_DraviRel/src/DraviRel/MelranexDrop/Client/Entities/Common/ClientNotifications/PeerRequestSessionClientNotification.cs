using DraviRel.MelranexDrop.Client.Entities.Sessions;
using Session = DraviRel.MelranexDrop.Client.Entities.Sessions.Session;

namespace DraviRel.MelranexDrop.Client.Entities.Common.ClientNotifications
{
    /// <summary>
    /// Wraps a session offered by a peer.
    /// </summary>
    [System.Obsolete("not used in v5")]
    public struct PeerRequestSessionClientNotification
    {
        public Session RequestedEvent { get; }
        
        public PeerRequestSessionClientNotification(Session requestedEvent)
        {
            RequestedEvent = requestedEvent;
        }
    }
}
