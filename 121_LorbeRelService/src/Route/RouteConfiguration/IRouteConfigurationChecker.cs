/*
 * Contract for the route checks run before analytics and logging, covering the routing table and
 * the default-route interface for both VPN states.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.Service.Route.RouteConfiguration.CheckData;

namespace LorbeRel.Service.Route.RouteConfiguration
{
    internal interface IRouteConfigurationChecker
    {
        /// <summary>
        /// The only check with no CancellationToken; it needs the current protocol to check routes
        /// while connected with Meshnet off.
        /// </summary>
        Task<ConfiguredRoutesOnConnectedVpnCheckData> CheckConfiguredRoutesOnConnectedVpnOnMeshnetOff(VpnProtocol currentProtocol);
        Task<ConfiguredRoutesOnDisconnectedVpnCheckData> CheckConfiguredRoutesOnDisconnectedVpnOnMeshnetOff(CancellationToken ct);
        Task<NetworkInterfaceChosenForDefaultRoutingOnConnectedVpnCheckData> CheckNetworkInterfaceChosenForDefaultRoutingOnConnectedVpn(VpnProtocol currentProtocol, CancellationToken ct);
        /// <summary>
        /// Checks which interface carries default routing when the VPN is disconnected, so no
        /// protocol is passed.
        /// </summary>
        Task<NetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpnCheckData> CheckNetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpn(CancellationToken ct);
    }
}
