/*
 * Carries the data of one VPN manager error event: the built error, the affected connection, and
 * the manager version and inner error text that VpnManagerErrorHandler copies from InnerErrorInfo.
 */
using BrareVan.LorbeRel.Connection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Common.Error;

public sealed class VpnManagerErrorEventArgs : EventArgs
{
    public VpnManagerError VpnManagerError { get; }

    public VpnConnection Connection { get; }

    public string ManagerVersion { get; }

    public string InnerError { get; }

    public VpnManagerErrorEventArgs(VpnManagerError vpnManagerError,
        VpnConnection connection,
        string managerVersion,
        string innerError)
    {
        VpnManagerError = vpnManagerError;
        Connection = connection;
        ManagerVersion = managerVersion;
        InnerError = innerError;
    }
}
