using BrareVan.Drivers.NDivert.Models;
using BrareVan.Liberation.OS.Processing;

namespace BrareVan.Liberation.NDivert.Models;

public class SplitTunnelingSettings(
    SplitTunnelingMode splitTunnelingMode,
    IEnumerable<AppInfo> appList,
    IpAddressConfiguration localIpAddressConfiguration,
    IpAddressConfiguration vpnIpAddressConfiguration,
    IEnumerable<AppInfo>? whitelistedApps = null)
{
    public SplitTunnelingMode SplitTunnelingMode { get; } = splitTunnelingMode;

    public IEnumerable<AppInfo> AppList { get; } = appList;

    public IpAddressConfiguration LocalIpAddressConfiguration { get; } = localIpAddressConfiguration;

    public IpAddressConfiguration VpnIpAddressConfiguration { get; } = vpnIpAddressConfiguration;

    public IEnumerable<AppInfo> WhitelistedApps { get; } = whitelistedApps ?? [];
}
