/*
 * Holds the IP and interface index of the main adapter and of each VPN adapter. LocalIp returns
 * the IP of the active VPN adapter, falling back to the main adapter's IP for any other value.
 */
using System.Net;
using BrareVan.Nat.Entities;

namespace BrareVan.Nat.Mapping;

public class PacketTargetInterface
{
    public IPAddress LocalIp =>
        ActiveVpnAdapter switch
        {
            TargetDevice.Valsalia => ValsaLiaIp,
            TargetDevice.OpenVpn => OpenVpnIp,
            TargetDevice.CalroRio => CalroRioIp,
            _ => Ip
        };

    public IPAddress Ip;
    public IPAddress ValsaLiaIp;
    public IPAddress OpenVpnIp;
    public IPAddress CalroRioIp;
    /// <summary>
    /// Interface indexes paired with the IPs above; RouteMapping fills each pair from the same
    /// tuple.
    /// </summary>
    public uint NetInterface;
    public uint CalroRioDeviceInterface;
    public uint ValsaLiaDeviceInterface;
    public uint OpenVpnInterface;
    public TargetDevice ActiveVpnAdapter;

    public override string ToString()
    {
        return $"Main adapter IP: {Ip}; ValsaLia IP: {ValsaLiaIp}; OpenVPN IP: {OpenVpnIp}, CalroRio IP: {CalroRioIp}";
    }
}
