/*
 * Carries one link-state transition as the previous and the new LinkState. TelioConnector logs
 * both values and republishes them as a TelioLinkStateChanged event.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Entities
{
    public struct TelioLinkStateEventArgs
    {
        public TelioLinkStateEventArgs(LinkState previousLinkState, LinkState linkState)
        {
            PreviousLinkState = previousLinkState;
            LinkState = linkState;
        }

        public LinkState PreviousLinkState { get; set; }

        public LinkState LinkState { get; set; }
    }
}
