namespace BrareVan.LibTelio;

/// <summary>
/// The adapter addresses the tunnel uses when the server config gives none: the VPN network
/// behind gateway 10.5.0.1 and the meshnet range 100.64.0.0/10.
/// </summary>
public class DefaultTelioProperties
{
    public string VpnAdapterIp { get; } = "10.5.0.2";
    public string VpnAdapterNetMask { get; } = "255.255.255.0";
    public string MeshnetAdapterNetMask { get; } = "255.192.0.0";
    public string MeshnetVpnAdapterNetMask { get; } = "255.192.0.0";
}
