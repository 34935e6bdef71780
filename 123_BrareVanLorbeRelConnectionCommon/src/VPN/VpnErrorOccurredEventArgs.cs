/*
 * Event arguments for a VPN error: the manager error, the connection it happened on, and the state
 * at that time. They also carry a provider version and last-error text, both defaulting to empty
 * strings.
 */
using LorbeRel.Shared;
using System;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public sealed class VpnErrorOccurredEventArgs : EventArgs
{
    public VpnErrorOccurredEventArgs(VpnManagerError managerError, VpnConnection connection, VpnState state, string vpnProviderVersion = "", string lastError = "")
    {
        // Only the error and the connection are null-checked. The state and the strings are stored
        // as given.
        Guard.NotNull(managerError, nameof(managerError));
        Guard.NotNull(connection, nameof(connection));

        ManagerError = managerError;
        Connection = connection;
        State = state;
        LastError = lastError;
        VPNProviderVersion = vpnProviderVersion;
    }

    public VpnManagerError ManagerError { get; }

    public VpnConnection Connection { get; }

    public VpnState State { get; }

    public string VPNProviderVersion { get; }

    public string LastError { get; }

}
