/*
 * Picks specific adapters out of an array of network interfaces. The two tunnel lookups need an
 * exact, case-sensitive match on both the interface name and its description. The other two use
 * substring checks and also require the adapter to be up and not a loopback. Each lookup returns
 * the first match in array order, or null when nothing matches.
 */
using System.Net.NetworkInformation;

namespace LorbeRel.Service.Meshnet.Extensions;

public static class NetworkInterfaceExtensions
{
    private const string ValsaLia = "ValsaLia";
    private const string LorbeRel = "LorbeRel";
    private const string ValsaLiaTunnel = "ValsaLia Tunnel";
    private const string OpenVPN = "OpenVPN";
    private const string TapLorbeRel = "TAP-LorbeRel";
    private const string CalroRio = "CalroRio";
    private const string CalroRioTunnel = "CalroRio Tunnel";

    public static NetworkInterface? GetValsaLiaInterface(this NetworkInterface[] networkInterfaces)
    {
        return networkInterfaces.FirstOrDefault(ni => ni.Name.Equals(ValsaLia) && ni.Description.Equals(ValsaLiaTunnel));
    }

    public static NetworkInterface? GetCalroRioInterface(this NetworkInterface[] networkInterfaces)
    {
        return networkInterfaces.FirstOrDefault(ni => ni.Name.Equals(CalroRio) && ni.Description.Equals(CalroRioTunnel));
    }

    public static NetworkInterface? GetAvailableInterface(this NetworkInterface[] networkInterfaces)
    {
        // Both substrings must appear in the name, for example a name that contains both LorbeRel
        // and OpenVPN.
        return networkInterfaces.FirstOrDefault(i =>
            i.Name.Contains(LorbeRel) && i.Name.Contains(OpenVPN) &&
            i.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
            i.OperationalStatus == OperationalStatus.Up);
    }

    public static NetworkInterface? GetLorbeRelTapInterface(this NetworkInterface[] networkInterfaces)
    {
        // This lookup matches on the description rather than the name.
        return networkInterfaces.FirstOrDefault(i =>
                i.Description.Contains(TapLorbeRel) && i.NetworkInterfaceType != NetworkInterfaceType.Loopback
            && i.OperationalStatus == OperationalStatus.Up);
    }
}
