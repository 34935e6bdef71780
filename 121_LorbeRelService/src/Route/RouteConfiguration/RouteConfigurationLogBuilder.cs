/*
 * Turns the results of route checks taken after the VPN connects or disconnects into a multi-line
 * diagnostic text, and picks the log level for it. The text is appended to a StringBuilder the
 * caller passes in. Each public method writes the default-interface check and a routing table dump
 * through the two private helpers. It then lists the expected routes, plus the missing or leftover
 * ones, and returns Warning when either check fails, otherwise Information. The builder is only
 * appended to and never cleared, so the caller owns it and decides when and at what level to emit
 * it.
 */
using System.Text;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;
using LorbeRel.Service.Route.RouteConfiguration.CheckData;
using LorbeRel.Shared;
using InterfaceIndexForDefaultRoutingCheck = LorbeRel.Service.Route.RouteConfiguration.CheckData.NetworkInterfaceIndexChosenForDefaultRoutingCheckData;

namespace LorbeRel.Service.Route.RouteConfiguration;

/// <summary>
/// Holds no state: each call writes only into the builder it is given, so one instance can serve
/// any number of calls in any order.
/// </summary>
internal sealed class RouteConfigurationLogBuilder : IRouteConfigurationLogBuilder
{
    /// <summary>
    /// Output order is the chosen-interface check, the expected VPN interface, the match verdict,
    /// the full routing table, the expected routes, and then the missing routes only when the route
    /// check failed. Null-conditional accesses keep the text building even when interface lookups
    /// returned null; such values render as empty quotes, e.g. Name: ''.
    /// </summary>
    public LogLevel AppendLogForOnConnected(
        NetworkInterfaceChosenForDefaultRoutingOnConnectedVpnCheckData routingCheck,
        ConfiguredRoutesOnConnectedVpnCheckData routingTableCheck,
        VpnProtocol currentProtocol,
        StringBuilder logMessageBuilder)
    {
        AppendLogForNetworkInterfaceIndexChosenForDefaultRoutingCheck(routingCheck.ChosenInterfaceIndexCheckData, logMessageBuilder);
        logMessageBuilder.AppendLine($"Routing defaulted to network interface Name: '{routingCheck.ChosenInterface?.Name}' Index: '{routingCheck.ChosenInterfaceIndexCheckData?.Result}'");

        // These two null checks only add text; neither affects the returned log level, which
        // depends solely on ChosenInterface and CheckPassed.
        if (routingCheck.CurrentVpnInterface == null)
        {
            logMessageBuilder.AppendLine($"Could not get network interface for protocol: '{currentProtocol}'.");
        }

        if (routingCheck.CurrentNetworkInterfaceProperties == null)
        {
            logMessageBuilder.AppendLine($"Could not get properties for network interface: '{routingCheck.CurrentVpnInterface?.Name}'.");
        }

        logMessageBuilder.AppendLine($"Expected default network interface Name: '{routingCheck.CurrentVpnInterface?.Name}' Index: '{routingCheck.CurrentNetworkInterfaceProperties?.Index}'.");

        // The verdict rests only on whether an interface was chosen: null gives the warning line,
        // and any non-null interface gives the expected-interface line.
        if (!(routingCheck.ChosenInterface is not null))
        {
            logMessageBuilder.AppendLine("Warn: Network interface that was chosen as default did not match expected network interface.");
        }
        else
        {
            logMessageBuilder.AppendLine("Routing defaulted to an expected network interface.");
        }

        logMessageBuilder.AppendLine($"Checking routes for network interface '{routingCheck.CurrentVpnInterface?.Name}' with properties: '{routingCheck.CurrentNetworkInterfaceProperties}' ...");

        AppendLogForRoutingTable(routingTableCheck.AllRoutes, logMessageBuilder);

        logMessageBuilder.AppendLine("Following routes are expected to exist in the routing table:");
        routingTableCheck.ExpectedRoutes.ForEach(r => logMessageBuilder.AppendLine($"\tDestination IP: '{r.DestinationIp}' Subnet Mask: '{r.SubnetMask}' Gateway IP: '{r.GatewayIp}'"));

        // Missing routes are listed only on failure, so a passing check shows just the expected
        // list.
        if (!routingTableCheck.CheckPassed)
        {
            logMessageBuilder.AppendLine("Warn: some expected routes are missing in the routing table:");
            routingTableCheck.MissingRoutes.ForEach(r => logMessageBuilder.AppendLine($"\tDestination IP: '{r.DestinationIp}' Subnet Mask: '{r.SubnetMask}' Gateway IP: '{r.GatewayIp}'"));
        }

        // Either condition alone is enough for Warning; e.g. a chosen interface with one missing
        // route still yields Warning.
        if (!(routingCheck.ChosenInterface is not null) || !routingTableCheck.CheckPassed)
        {
            return LogLevel.Warning;
        }
        else
        {
            return LogLevel.Information;
        }
    }

    /// <summary>
    /// Runs in the reverse order to the connected case: the routing table and possible leftover
    /// routes come first, then the default-interface check. Here the route check passes when none
    /// of the listed possible default routes remain, and its fail count is reported next to the
    /// verdict.
    /// </summary>
    public LogLevel AppendLogForOnDisconnected(
        NetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpnCheckData routingCheck,
        ConfiguredRoutesOnDisconnectedVpnCheckData routingTableCheck,
        StringBuilder logMessageBuilder)
    {
        logMessageBuilder.AppendLine("For Disconnected VPN no default routes to lorberel network interfaces should exist.");

        logMessageBuilder.AppendLine($"Searching for routes to lorberel network interface in routing table...");
        AppendLogForRoutingTable(routingTableCheck.RoutesRemovedCheckData.AllRoutes, logMessageBuilder);

        logMessageBuilder.AppendLine("All lorberel network interfaces possible default routes:");
        routingTableCheck.RoutesRemovedCheckData.ExpectedRemovedRoutes.ForEach(r => logMessageBuilder.AppendLine($"\tDestination IP: '{r.DestinationIp}' Subnet Mask: '{r.SubnetMask}' Gateway IP: '{r.GatewayIp}'"));

        logMessageBuilder.AppendLine($"Check was finished after {routingTableCheck.CheckFailsCount} fails, success: {routingTableCheck.CheckPassed}...");
        if (!routingTableCheck.CheckPassed)
        {
            logMessageBuilder.AppendLine($"Warn: found default routes to lorberel while VPN is disconnected.");
            routingTableCheck.RoutesRemovedCheckData.UnremovedRoute.ForEach(r => logMessageBuilder.AppendLine($"\tDestination IP: '{r.DestinationIp}' Subnet Mask: '{r.SubnetMask}' Gateway IP: '{r.GatewayIp}'"));
        }
        else
        {
            logMessageBuilder.AppendLine($"Routing table is correct, no lorberel network interface default routes exists.");
        }

        AppendLogForNetworkInterfaceIndexChosenForDefaultRoutingCheck(routingCheck.ChosenInterfaceIndexCheckData, logMessageBuilder);
        logMessageBuilder.AppendLine($"Routing defaulted to network interface Name: '{routingCheck.ChosenInterface?.Name}' Index: '{routingCheck.ChosenInterfaceIndexCheckData.Result}'");

        // After a disconnect, the only interface condition flagged is a null chosen interface;
        // which interface was chosen is not judged.
        if (!(routingCheck.ChosenInterface is not null))
        {
            logMessageBuilder.AppendLine("Warn: Routing defaulted to no network interface.");
        }

        // A leftover route or a missing chosen interface is each enough to downgrade the result to
        // Warning.
        if (!routingTableCheck.CheckPassed || !(routingCheck.ChosenInterface is not null))
        {
            return LogLevel.Warning;
        }
        else
        {
            return LogLevel.Information;
        }
    }

    /// <summary>
    /// Shared by both public methods. Success is printed as the negation of Win32ErrorOccured, and
    /// the error text, when present, goes on its own tab-indented line.
    /// </summary>
    private static void AppendLogForNetworkInterfaceIndexChosenForDefaultRoutingCheck(
        NetworkInterfaceIndexChosenForDefaultRoutingCheckData checkData,
        StringBuilder logMessageBuilder)
    {
        logMessageBuilder.AppendLine($"Checking best interface for routing to '{InterfaceIndexForDefaultRoutingCheck.IpAddressForRoutingCheck}'");
        logMessageBuilder.AppendLine($"Check was finished after {checkData.CheckFailsCount} fails, success: {!checkData.Win32ErrorOccured}...");
        if (checkData.Win32ErrorMessage != null)
        {
            logMessageBuilder.AppendLine($"Error occured: '\n\t{checkData.Win32ErrorMessage}'");
        }
    }

    /// <summary>
    /// Prints the route count first, then one tab-indented line per entry using the entry's
    /// ToString. An empty table prints only the 'contains 0 routes' header.
    /// </summary>
    private static void AppendLogForRoutingTable(Ip4RouteEntry[] routingTableData, StringBuilder logMessageBuilder)
    {
        logMessageBuilder.AppendLine($"Routing table contains {routingTableData.Length} routes:");
        routingTableData.ForEach(r => logMessageBuilder.AppendLine($"\t{r.ToString()}"));
    }
}
