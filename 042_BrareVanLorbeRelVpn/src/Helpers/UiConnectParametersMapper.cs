/*
 * Builds connect parameters for connecting straight to a given server. The result is an Edge quick
 * connect over OpenVPN UDP, with that server as the direct target and the optional dedicated
 * server uuid placed on the query.
 */
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Helpers;

public static class UiConnectParametersMapper
{
    public static UiConnectParameters MapToUiParameters(this ServerDescription directServer, string? dedicatedServerUuid, ConnectAnalyticsData analytics)
        => new UiConnectParameters
        {
            AnalyticsData = analytics,
            DirectServerToConnect = directServer,
            ConnectionType = ConnectionType.EdgeQuickConnect,
            Query = new VpnServerQuery(VpnProtocol.OpenVpnUdp, ServerGroup.Edge, dedicatedServerUuid: dedicatedServerUuid),
        };
}
