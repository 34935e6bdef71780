/*
 * Mutable struct pairing an endpoint with a disconnect time; by default the endpoint is null.
 */
using System.Net;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public struct ConnectionEndpointAndTimestamp
{
    public IPEndPoint IPEndPoint;

    public DateTime DisconnectTimeStamp;
}
