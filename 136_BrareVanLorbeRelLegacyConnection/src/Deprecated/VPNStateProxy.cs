/*
 * Lists the four legacy VPN states; Disconnected is zero, so it is the default value.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public enum VpnStateProxy
    {
        Disconnected,
        Connected,
        Connecting,
        Disconnecting
    }
}
