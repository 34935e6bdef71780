/*
 * Contract for converting the service's split-tunneling settings and adapter data into the NDivert
 * settings type.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.SplitTunneling;

public interface ISplitTunnelingSettingsProvider
{
    /// <summary>
    /// Write-only, so callers can set the running client app but never read it back.
    /// </summary>
    string? CurrentRunningClientApp { set; }

    /// <summary>
    /// The return type is fully qualified to tell it apart from the service's own
    /// SplitTunnelingSettings parameter; assignedIpInformation may be null.
    /// </summary>
    BrareVan.Liberation.NDivert.Models.SplitTunnelingSettings CreateSplitTunnelingLiberationSettings(NetworkAdapterInformation lastMainAdapterInfo, SplitTunnelingSettings serviceSettings, AssignedIpInformation? assignedIpInformation);
}
