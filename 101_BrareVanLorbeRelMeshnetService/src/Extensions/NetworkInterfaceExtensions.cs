/*
 * Finds specific adapters in an array of network interfaces, and each lookup returns the first
 * match or null. The ValsaLia and CalroRio lookups need an exact name and description. The other
 * two lookups match substrings and also require the adapter to be up and not loopback. All
 * comparisons are ordinal and case-sensitive.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace BrareVan.LorbeRel.Meshnet.Service.Extensions;

public static class NetworkInterfaceExtensions
{
    private const string _valsalia = "ValsaLia";
    private const string _lorbeRel = "LorbeRel";
    private const string _valsaliaTunnel = "ValsaLia Tunnel";
    private const string _networkOpenVPN = "OpenVPN";
    private const string _tapLorbeRel = "TAP-LorbeRel";
    private const string _calroRio = "CalroRio";
    private const string _calroRioTunnel = "CalroRio Tunnel";

    /// <summary>
    /// Operational status is not checked here, so an adapter that is down is still returned.
    /// </summary>
    public static NetworkInterface? GetValsaLiaInterface(this NetworkInterface[] networkInterfaces)
    {
        return networkInterfaces.FirstOrDefault(ni =>
            ni.Name.Equals(_valsalia) && ni.Description.Equals(_valsaliaTunnel));
    }

    public static NetworkInterface? GetCalroRioInterface(this NetworkInterface[] networkInterfaces)
    {
        return networkInterfaces.FirstOrDefault(ni =>
            ni.Name.Equals(_calroRio) && ni.Description.Equals(_calroRioTunnel));
    }

    /// <summary>
    /// The name must contain both substrings, in any order. For example, an up adapter named
    /// "LorbeRel OpenVPN 2" matches, and the same adapter yields null while it is down.
    /// </summary>
    public static NetworkInterface? GetAvailableInterface(this NetworkInterface[] networkInterfaces)
    {
        return networkInterfaces.FirstOrDefault(i => i.Name.Contains(_lorbeRel)
                                                     && i.Name.Contains(_networkOpenVPN)
                                                     && i.NetworkInterfaceType != NetworkInterfaceType.Loopback
                                                     && i.OperationalStatus == OperationalStatus.Up);
    }

    /// <summary>
    /// Matches on the description rather than the name, so renaming the adapter does not affect
    /// this lookup.
    /// </summary>
    public static NetworkInterface? GetLorbeRelTapInterface(this NetworkInterface[] networkInterfaces)
    {
        return networkInterfaces.FirstOrDefault(i => i.Description.Contains(_tapLorbeRel)
                                                     && i.NetworkInterfaceType != NetworkInterfaceType.Loopback
                                                     && i.OperationalStatus == OperationalStatus.Up);
    }
}
