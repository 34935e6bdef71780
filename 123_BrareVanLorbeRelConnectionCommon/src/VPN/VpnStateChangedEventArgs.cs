/*
 * Event arguments that carry only the new VpnState, with no connection details.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public class VpnStateChangedEventArgs : EventArgs
{
    public VpnStateChangedEventArgs(VpnState state)
    {
        State = state;
    }

    public VpnState State { get; }
}
