using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Infrastructure.IP;

/// <summary>The IP location found while the VPN was in <see cref="VpnState"/>; published and answered to <see cref="IpInfoRequest"/>.</summary>
public class IpLocationInfo
{
    public VpnState VpnState { get; set; }

    public IpInfo? IpInfo { get; set; }
}
