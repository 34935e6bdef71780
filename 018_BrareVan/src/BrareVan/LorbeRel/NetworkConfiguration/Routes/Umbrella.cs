/*
 * Adds and removes routes through INetworkManagement and keeps an in-memory record of each route
 * this instance added successfully, so RemoveCustomAppliedRoutes can undo them later. Only
 * successful SetRoute calls are recorded. Each ClearRoute overload drops matching records once the
 * command's task completes without throwing.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Text.Json.Serialization;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Networking.WinSock;
using Windows.Win32.NetworkManagement.IpHelper;

namespace BrareVan.LorbeRel.NetworkConfiguration.Routes;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

public class RouteManager : IRouteManager
{
    private INetworkManagement ShellCommand;
    /// <summary>
    /// RoutingTableEntry does not override equality, so the set compares entries by reference, and
    /// adding the same route twice stores two entries.
    /// </summary>
    private readonly HashSet<RoutingTableEntry> _appliedRoutesList;

    public RouteManager(INetworkManagement networkManagement)
    {
        ShellCommand = networkManagement;
        _appliedRoutesList = new HashSet<RoutingTableEntry>();
    }

    /// <summary>
    /// Returns a copy, so later changes to the set do not affect it.
    /// </summary>
    public RoutingTableEntry[] AppLiedRoutesList => _appliedRoutesList.ToArray();

    public async Task<Result<CommandRunnerResult>> SetRoute(string destIp, string gatewayIp, string mask)
    {
        var result = await ShellCommand.SetRoute(destIp, gatewayIp, mask);
        if (result.IsSuccess)
        {
            _appliedRoutesList.Add(new RoutingTableEntry() { DestIp = destIp, GatewayIp = gatewayIp, NetMask = mask });
        }

        return result;
    }

    public async Task<Result<CommandRunnerResult>> SetRoute(
        string destIp,
        string gatewayIp,
        string mask,
        string interfaceIdx)
    {
        var result = await ShellCommand.SetRoute(destIp, gatewayIp, mask, interfaceIdx);
        if (result.IsSuccess)
        {
            _appliedRoutesList.Add(
                new RoutingTableEntry()
                {
                    DestIp = destIp,
                    GatewayIp = gatewayIp,
                    NetMask = mask,
                    InterfaceIdx = interfaceIdx
                });
        }

        return result;
    }

    public async Task ClearRoute(string destIp)
    {
        await ShellCommand.ClearRoute(destIp);
        // Removes every record with this destination, whatever its gateway, mask or interface.
        _ = _appliedRoutesList.RemoveWhere(x => x.DestIp.Equals(destIp));
    }

    public async Task ClearRoute(string destIp, string gatewayIp, string mask)
    {
        await ShellCommand.ClearRoute(destIp, gatewayIp, mask);
        _ = _appliedRoutesList.RemoveWhere(x => x.DestIp.Equals(destIp) &&
                                                x.GatewayIp.Equals(gatewayIp) &&
                                                x.NetMask.Equals(mask));
    }

    public async Task ClearRoute(string destIp, string gatewayIp, string mask, string interfaceIdx)
    {
        await ShellCommand.ClearRoute(destIp, gatewayIp, mask, interfaceIdx);
        // string.Equals accepts a null InterfaceIdx, so records added without an index match only
        // a null argument.
        _ = _appliedRoutesList.RemoveWhere(x => x.DestIp.Equals(destIp) &&
                                                x.GatewayIp.Equals(gatewayIp) &&
                                                x.NetMask.Equals(mask) &&
                                                string.Equals(x.InterfaceIdx, interfaceIdx));
    }

    /// <summary>
    /// Undoes each recorded route in turn, then forgets all of them. networkInterface is used only
    /// for entries that have no interface index but a full destination, gateway and mask. If a
    /// command throws, the loop stops and the whole list is kept.
    /// </summary>
    public async Task RemoveCustomAppliedRoutes(string networkInterface)
    {
        foreach (var routingEntry in _appliedRoutesList)
        {
            //On windows use network interface idx, other way no clean is performed
            if (routingEntry.InterfaceIdx != null)
            {
                await ShellCommand.ClearRoute(routingEntry.DestIp,
                    routingEntry.GatewayIp,
                    routingEntry.NetMask,
                    routingEntry.InterfaceIdx);
            }
            else if (routingEntry.DestIp != null && routingEntry.GatewayIp != null && routingEntry.NetMask != null)
            {
                // The gateway is not passed here; the route is removed by destination and mask on
                // the given interface.
                await ShellCommand.DeleteRoutesFromInterface(routingEntry.DestIp,
                    routingEntry.NetMask,
                    networkInterface);
            }
            else
            {
                await ShellCommand.ClearRoute(routingEntry.DestIp);
            }
        }

        _appliedRoutesList.Clear();
    }
}

/// <summary>
/// Plain record of a route as it was passed to SetRoute; InterfaceIdx stays null when the
/// three-argument overload was used.
/// </summary>
public class RoutingTableEntry
{
    public string DestIp { get; set; }
    public string GatewayIp { get; set; }
    public string NetMask { get; set; }
    public string InterfaceIdx { get; set; }
}
