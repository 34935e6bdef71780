/*
 * Event data for a VPN error, bundling the manager's error with the affected connection and the
 * state at that moment.
 */
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public sealed class VpnErrorOccurredEventArgs : EventArgs
{
    public VpnErrorOccurredEventArgs(CalroRioVpnManagerError managerError, WhisperVpnConnection connection, CalroRioState state, string vpnProviderVersion = "", string lastError = "")
    {
        // Both of these are required, while state is not checked and the version and last error
        // default to empty strings.
        ArgumentNullException.ThrowIfNull(managerError);
        ArgumentNullException.ThrowIfNull(connection);

        ManagerError = managerError;
        Connection = connection;
        State = state;
        LastError = lastError;
        VPNProviderVersion = vpnProviderVersion;
    }

    public CalroRioVpnManagerError ManagerError { get; }

    public WhisperVpnConnection Connection { get; }

    public CalroRioState State { get; }

    public string VPNProviderVersion { get; }

    public string LastError { get; }
}
