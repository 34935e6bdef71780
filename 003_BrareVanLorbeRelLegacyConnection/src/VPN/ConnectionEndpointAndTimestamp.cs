/*
 * Mutable value type pairing an IP endpoint with a disconnect time.
 */
using System;
using System.Net;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public struct ConnectionEndpointAndTimestamp
{
    public IPEndPoint IPEndPoint;
    public DateTime DisconnectTimeStamp;
}
