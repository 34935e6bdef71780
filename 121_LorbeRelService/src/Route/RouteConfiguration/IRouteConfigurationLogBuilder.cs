/*
 * Writes route check results into a shared StringBuilder and reports the log level the caller
 * should use for the message.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.Service.Route.RouteConfiguration.CheckData;

namespace LorbeRel.Service.Route.RouteConfiguration
{
    internal interface IRouteConfigurationLogBuilder
    {
        /// <summary>
        /// Appends the connected-state text to logMessageBuilder and returns the level to log it
        /// at.
        /// </summary>
        LogLevel AppendLogForOnConnected(
            NetworkInterfaceChosenForDefaultRoutingOnConnectedVpnCheckData routingCheck,
            ConfiguredRoutesOnConnectedVpnCheckData routingTableCheck,
            VpnProtocol currentProtocol,
            StringBuilder logMessageBuilder);

        /// <summary>
        /// Has no protocol parameter, unlike the connected-state variant.
        /// </summary>
        LogLevel AppendLogForOnDisconnected(
            NetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpnCheckData routingCheck,
            ConfiguredRoutesOnDisconnectedVpnCheckData routingTableCheck,
            StringBuilder logMessageBuilder);
    }
}
