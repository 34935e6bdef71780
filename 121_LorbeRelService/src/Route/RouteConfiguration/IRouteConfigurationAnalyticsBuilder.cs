/*
 * Turns route check results into analytics key-value data, with one method for the connected VPN
 * state and one for the disconnected state.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.Service.Route.RouteConfiguration.CheckData;

namespace LorbeRel.Service.Route.RouteConfiguration
{
    internal interface IRouteConfigurationAnalyticsBuilder
    {
        /// <summary>
        /// Combines the default-routing check and the routing-table check for a connected VPN, plus
        /// the current protocol, into one dictionary.
        /// </summary>
        Dictionary<string, object> BuildAnalyticsForOnConnected(
            NetworkInterfaceChosenForDefaultRoutingOnConnectedVpnCheckData routingCheck,
            ConfiguredRoutesOnConnectedVpnCheckData routingTableCheck,
            VpnProtocol currentProtocol);

        /// <summary>
        /// Takes the disconnected-state check types but still receives the current protocol.
        /// </summary>
        Dictionary<string, object> BuildAnalyticsForOnDisconnected(
            NetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpnCheckData routingCheck,
            ConfiguredRoutesOnDisconnectedVpnCheckData routingTableCheck,
            VpnProtocol currentProtocol);
    }
}
