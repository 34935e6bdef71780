using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using LorbeRel.Core.Models.IP;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.IP;

public static class IpInfoExtensions
{
    /// <summary>
    /// A lookup without a country is no location: null, logged with the VPN state it was made in.
    /// </summary>
    public static IpInfo? ValidateLocation(this IpInfo? ipInfo, VpnState vpnState, ILogger logger)
    {
        if (string.IsNullOrWhiteSpace(ipInfo?.CountryCode))
        {
            logger.LogWarning("IP lookup made while {VpnState} gave no country.", vpnState);
            return null;
        }

        return ipInfo;
    }
}
