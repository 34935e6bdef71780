/*
 * Gives each VpnErrorType a short readable label for log entries and error messages.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Mappers;

public static class VpnErrorTypeExtensions
{
    public static string AsVpnErrorTypeString(this VpnErrorType error)
    {
        // Unlike the ErrorCode mapper, an unlisted value does not throw. It falls back to "Vpn
        // exception".
        return error switch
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
}
