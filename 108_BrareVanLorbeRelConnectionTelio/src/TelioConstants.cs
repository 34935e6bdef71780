/*
 * Shared error-count thresholds for DNS and IP setup, plus meshnet and VPN address strings.
 */
namespace BrareVan.LorbeRel.Connection.Telio;

public static class TelioConstants
{
    public const int FallbackAmountForDns = 3;
    public const int FallbackAmountForIp = 2;
    public const string MeshnetAdapterIP = "100.64.0.0";
    public const string DefaultRouteAddress = "0.0.0.0";
    public const string VpnGatewayAddress = "10.5.0.1";
    public const string MeshnetGatewayAddress = "100.64.0.1";
    public const string DefaultMaskAddress = "0.0.0.0";
    public const string MeshnetMask = "255.192.0.0";
}
