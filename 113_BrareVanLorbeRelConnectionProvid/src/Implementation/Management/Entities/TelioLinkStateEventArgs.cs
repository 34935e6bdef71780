/*
 * Pairs the previous and the current link state of one transition. Unlike TelioEventArgs, both
 * properties have setters.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management.Entities;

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
