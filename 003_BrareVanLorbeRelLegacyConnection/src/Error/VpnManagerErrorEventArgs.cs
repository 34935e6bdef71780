/*
 * Event payload that pairs a VPN manager error with the connection it concerns, the manager
 * version and an optional inner error, each fixed at construction with a getter only.
 */
using System;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Error;

public sealed class VpnManagerErrorEventArgs(
    VpnManagerError vpnManagerError,
    VpnConnection connection,
    string managerVersion,
    string? innerError) : EventArgs
{
    public VpnManagerError VpnManagerError { get; } = vpnManagerError;

    public VpnConnection Connection { get; } = connection;

    public string ManagerVersion { get; } = managerVersion;

    public string? InnerError { get; } = innerError;
}
