using System;
using System.ComponentModel;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Management;

public class TelioFailedException(string message, Exception innerException, VpnErrorType vpnErrorType = VpnErrorType.Unknown)
    : Win32Exception(message, innerException)
{
    public VpnErrorType ErrorType { get; set; } = vpnErrorType;
}
