/*
 * Turns the results of the route checks run after a VPN connects or disconnects into analytics
 * dictionaries. Each dictionary begins with the VPN state and protocol, gets the best-interface
 * result from a shared helper, and then gets extra keys that depend on which checks failed.
 * Interface names are lowercased and trimmed, and become an empty string when no interface is
 * present.
 */
using System;
using System.Collections.Generic;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;
using LorbeRel.Service.Route.RouteConfiguration.CheckData;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal sealed class RouteConfigurationAnalyticsBuilder : IRouteConfigurationAnalyticsBuilder
{
    public Dictionary<string, dynamic> BuildAnalyticsForOnConnected(
        NetworkInterfaceChosenForDefaultRoutingOnConnectedVpnCheckData routingCheck,
        ConfiguredRoutesOnConnectedVpnCheckData routingTableCheck, VpnProtocol currentProtocol)
    {
        var analytics = new Dictionary<string, dynamic>()
        {
            { "CurrentVpnState", VpnState.Connected },
            { "CurrentProtocol", currentProtocol },
        };

        // Adds either the Win32 error code or the retry count, never both.
        AppendAnalyticsForDefaultRoutingCheck(analytics, routingCheck.ChosenInterfaceIndexCheckData);

        if (!routingCheck.CheckPassed)
        {
            // Added only when the check failed; the name is empty when no interface was chosen at
            // all.
            analytics.Add("WrongInterfaceNameThatWasChosenForRouting",
                routingCheck.ChosenInterface?.Name.ToLowerInvariant().Trim() ?? "");
        }

        // Properties are a nullable value, and a missing value means the adapter's IPv4 properties
        // could not be read.
        if (!routingCheck.CurrentNetworkInterfaceProperties.HasValue)
        {
            analytics.Add("FailedGetPropertiesForInterface",
                routingCheck.CurrentVpnInterface?.Name.ToLowerInvariant().Trim() ?? "");
        }

        if (!routingTableCheck.CheckPassed)
        {
            // Each missing route is reported as its target string, giving an array rather than the
            // route objects.
            analytics.Add("MissingDefaultRoutes",
                Array.ConvertAll(routingTableCheck.MissingRoutes, (Ip4RouteEntry route) => route.TargetToString()));
        }

        return analytics;
    }

    public Dictionary<string, dynamic> BuildAnalyticsForOnDisconnected(
        NetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpnCheckData routingCheck,
        ConfiguredRoutesOnDisconnectedVpnCheckData routingTableCheck, VpnProtocol currentProtocol)
    {
        var analytics = new Dictionary<string, dynamic>
        {
            { "CurrentVpnState", VpnState.Disconnected },
            { "CurrentProtocol", currentProtocol },
        };

        AppendAnalyticsForDefaultRoutingCheck(analytics, routingCheck.ChosenInterfaceIndexCheckData);

        // On disconnect the chosen interface name is recorded whatever the check outcome, because
        // any interface chosen at that point is worth reporting.
        analytics.Add("InterfaceNameThatWasChosenForRoutingAfterDisconnect",
            routingCheck.ChosenInterface?.Name.ToLowerInvariant().Trim() ?? "");

        if (!routingTableCheck.CheckPassed)
        {
            analytics.Add("UnremovedDefaultRoutes",
                Array.ConvertAll(routingTableCheck.RoutesRemovedCheckData.UnremovedRoute,
                    (route) => route.TargetToString()));
        }
        else
        {
            // When the route check passes, the number of failed attempts before success is
            // recorded instead of the routes.
            analytics.Add("UnremovedDefaultRoutesCheckSuccessfulWithFailedCount",
                routingTableCheck.CheckFailsCount);
        }

        return analytics;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so the keys used here must stay distinct from the
    /// ones the callers add.
    /// </summary>
    private static void AppendAnalyticsForDefaultRoutingCheck(Dictionary<string, dynamic> analytics,
        NetworkInterfaceIndexChosenForDefaultRoutingCheckData checkData)
    {
        if (checkData.Win32ErrorOccured)
        {
            analytics.Add("BestInterfaceCheckWin32ErrorCode", checkData.Win32ErrorCode);
            return;
        }

        analytics.Add("BestInterfaceCheckSuccessfulWithFailedCount",
            checkData.CheckFailsCount);
    }
}
