/*
 * Bundles an interface-index check result, the chosen and current VPN interfaces and optional IPv4
 * adapter properties. Unlike its sibling records, the pass flag is stored as given rather than
 * computed.
 */
using System.Net.NetworkInformation;
using BrareVan.Liberation.OS.Devices;

namespace LorbeRel.Service.Route.RouteConfiguration.CheckData;

internal sealed record NetworkInterfaceChosenForDefaultRoutingOnConnectedVpnCheckData(
    NetworkInterfaceIndexChosenForDefaultRoutingCheckData ChosenInterfaceIndexCheckData,
    NetworkInterface ChosenInterface,
    NetworkInterface CurrentVpnInterface,
    IPv4AdapterProperties? CurrentNetworkInterfaceProperties,
    bool CheckPassed);
