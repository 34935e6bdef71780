/*
 * Fixed IPv4 adapter and gateway address strings; as const values they are copied into callers at
 * compile time, so changes need callers rebuilt.
 */
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Common;

public static class LegacyConsts
{
    public const string ValsaLiaAdapterIp = "10.5.0.2";
    public const string ValsaLiaGateway = "10.5.0.1";
    public const string OpenVpnGateway = "10.100.0.1";
    public const string OpenVpnAdapterIp = "10.100.0.2";
    public const string CalroRioAdapterIp = "10.3.0.2";
    public const string CalroRioGatewayIp = "10.3.0.1";
}
