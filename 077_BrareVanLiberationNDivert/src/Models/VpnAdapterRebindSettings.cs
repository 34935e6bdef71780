using System.Net;
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Liberation.OS.Processing;

namespace BrareVan.Liberation.NDivert.Models;

public class VpnAdapterRebindSettings(
    IpAddressConfiguration vpnAdapterAddress,
    AppInfo[] permittedApps,
    IPAddress[] whitelistedRemoteAddresses)
{
    public IpAddressConfiguration VpnAdapterAddress { get; } = vpnAdapterAddress;

    public AppInfo[] PermittedApps { get; } = permittedApps;

    public IPAddress[] WhitelistedRemoteAddresses { get; } = whitelistedRemoteAddresses;
}
