/*
 * Event payload carrying only the new VpnState.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public class VpnStateChangedEventArgs(VpnState state) : EventArgs
{
    public VpnState State { get; } = state;
}
