/*
 * Extension method that turns a VpnErrorType into a short readable label.
 */
using BrareVan.LorbeRel.Connection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Common.Mappers;

public static class VpnErrorTypeExtensions
{
    /// <summary>
    /// For example, TelioDllLoad gives "Libraries loading". Unlike the ErrorCode mapper, an
    /// unlisted value does not throw; it falls through to "Vpn exception".
    /// </summary>
    public static string AsVpnErrorTypeString(this VpnErrorType error) =>
        error switch
        {
            VpnErrorType.TelioMagicDns => "Magic DNS",
            VpnErrorType.TelioCommandLine => "Command line",
            VpnErrorType.TelioWmiCall => "WMI call",
            VpnErrorType.TelioRegistryFallback => "Registry fallback",
            VpnErrorType.TelioDnsSetupError => "DNS setup",
            VpnErrorType.TelioIpSetupError => "IP setup",
            VpnErrorType.TelioDllLoad => "Libraries loading",
            VpnErrorType.TelioMethodCall => "Method call",
            VpnErrorType.TelioConnect => "Connect",
            VpnErrorType.Unknown => "Unknown",
            _ => "Vpn exception"
        };
}
