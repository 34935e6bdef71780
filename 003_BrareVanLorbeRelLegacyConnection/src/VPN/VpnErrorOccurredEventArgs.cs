using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

/// <summary>
/// Payload for a VPN error, tying the manager error to its connection and state.
/// </summary>
public sealed class VpnErrorOccurredEventArgs : EventArgs
{ 
    public VpnErrorOccurredEventArgs(
        VpnManagerError managerError,
        VpnConnection connection,
        VpnState state,
        string vpnProviderVersion = "",
        string lastError = "")
    {
        // Both references must be non-null, since handlers read them without checks. The provider
        // version and last error default to empty strings.
        ArgumentNullException.ThrowIfNull(managerError);
        ArgumentNullException.ThrowIfNull(connection);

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
