/*
 * Pairs an interface-index check result with the chosen interface, and holds no pass flag of its
 * own.
 */
using System.Net.NetworkInformation;

namespace LorbeRel.Service.Route.RouteConfiguration.CheckData;

internal sealed record NetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpnCheckData(
    NetworkInterfaceIndexChosenForDefaultRoutingCheckData ChosenInterfaceIndexCheckData,
    NetworkInterface ChosenInterface);
