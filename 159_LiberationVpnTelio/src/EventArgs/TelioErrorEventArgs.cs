using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.EventArgs;

public sealed class TelioErrorEventArgs(VpnManagerError vpnManagerError, VpnConnection connection, string telioVersion, string lastTelioError)
    : System.EventArgs
{
    public VpnManagerError VpnManagerError { get; } = vpnManagerError;
    public VpnConnection Connection { get; } = connection;
    public string TelioVersion { get; } = telioVersion;
    public string LastTelioError { get; } = lastTelioError;
}
